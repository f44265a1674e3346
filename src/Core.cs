using System.Collections.Generic;
using Jacobi.Vst.Core;

namespace M_lizer
{
    /// <summary>
    /// Jádro aplikace: spojuje MIDI kanály, načtené SoundFonty, editor a zpracování zvuku.
    /// </summary>
    public class Core
    {
        /// <summary>
        /// MIDI kanály, jeden na každý ze 16 kanálů.
        /// </summary>
        public Channel[] channels;
        public PitchShifter pitchShifter;
        /// <summary>
        /// Set by the plug-in at the host's sample rate.
        /// </summary>
        public LowFrequencyOscilator lfo;
        public PluginEditor pe;
        public MidiHandler midiHandler;
        /// <summary>
        /// Načtené SoundFonty.
        /// </summary>
        public List<SoundFont> soundFonts;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public Core()
        {
            soundFonts = new List<SoundFont>();
            midiHandler = new MidiHandler(this);
            pitchShifter = new PitchShifter(this);
            channels = new Channel[16];
            for (int c = 0; c < channels.Length; c++)
                channels[c] = new Channel(this);
            pe = new PluginEditor(this);
        }

        /// <summary>
        /// Zpracování jednoho bloku zvuku: MIDI události, pak všechny hrající noty.
        /// </summary>
        public void Process(VstAudioBuffer[] outputs)
        {
            midiHandler.Handle();
            Clear(outputs);
            // Note.Play adds into its buffers and then scales them whole, so each note is
            // rendered into buffers of its own before it is mixed in.
            VstAudioBuffer[] noteBuffers = new VstAudioBuffer[outputs.Length];
            for (int j = 0; j < outputs.Length; j++)
                noteBuffers[j] = new VstAudioBuffer(outputs[j].SampleCount);
            foreach (Channel channel in channels)
            {
                channel.playingNotes.RemoveAll(noteNo => channel.notes[noteNo].ended);
                foreach (byte noteNo in channel.playingNotes)
                {
                    Clear(noteBuffers);
                    channel.notes[noteNo].Play(noteBuffers);
                    AmplitudeModifier.Modify(noteBuffers, channel.presureAmount);
                    for (int j = 0; j < outputs.Length; j++)
                        for (int i = 0; i < outputs[j].SampleCount; i++)
                            outputs[j][i] += noteBuffers[j][i];
                }
            }
        }

        private static void Clear(VstAudioBuffer[] buffers)
        {
            foreach (VstAudioBuffer buffer in buffers)
                for (int i = 0; i < buffer.SampleCount; i++)
                    buffer[i] = 0;
        }

        /// <summary>
        /// Přiřadí kanálu instrument s daným číslem ze SoundFontu; číslo za posledním instrumentem se zahodí.
        /// </summary>
        public void AssignInstrument(int soundFontIndex, byte number, byte channel)
        {
            SoundFont soundFont = soundFonts[soundFontIndex];
            if (number >= soundFont.data.instruments.Length)
                return;
            channels[channel].AssignSoundFontInstrument(soundFont.data.instruments[number], soundFont.sample.data);
        }
    }
}
