using System.Collections.Generic;

namespace M_lizer
{
    /// <summary>
    /// Třída reprezentující hudební nástroj neboli MIDI kanál.
    /// </summary>
    public class Channel
    {
        /// <summary>
        /// Noty v hudebním nástroji.
        /// </summary>
        public Note[] notes;
        /// <summary>
        /// Právě hrající noty.
        /// </summary>
        public List<byte> playingNotes;
        public Instrument instrument;
        /// <summary>
        /// Úroveň stisku klávesy.
        /// </summary>
        public byte presureAmount = 127;

        public float[] data;
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="core">Jádro aplikace.</param>
        public Channel(Core core)
        {
            // One note for each MIDI key, 0 to 127.
            notes = new Note[128];
            playingNotes = new List<byte>();
            // The byte counter reaches 128 to end the loop, which a byte can hold. Note c is key c.
            for (byte c = 0; c < 128; c++)
                notes[c] = new Note(c, core, this);
        }

        /// <summary>
        /// Both fields are set before any note reloads, so every note picks up the new instrument
        /// and sample data.
        /// </summary>
        public void AssignSoundFontInstrument(Instrument instrument, float[] data)
        {
            this.instrument = instrument;
            this.data = data;
            for (int c = 0; c != notes.Length; c++)
            {
                notes[c].Reload();
            }
        }
    }
}
