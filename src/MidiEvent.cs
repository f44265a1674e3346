using System;

namespace M_lizer
{
    /// <summary>
    /// The kinds of message the plugin reacts to; each event class sets one of these in its
    /// constructor.
    /// </summary>
    public enum MidiEventType
    {
        None,
        NoteOn,
        NoteOff,
        ProgramChange,
        AfterTouch,
        ChannelPresure,
        PitchWheel,
        Controller
    }
    /// <summary>
    /// Třída reprezentující akci provedenou MIDI kontrolerem.
    /// </summary>
    public abstract class MidiEvent
    {
        /// <summary>
        /// MIDI kanálem, kterým byla zpráva odeslána.
        /// </summary>
        public byte channel;
        /// <summary>
        /// Typ akce.
        /// </summary>
        public MidiEventType type;

        /// <summary>
        /// Metoda provádějící požadovanou akci.
        /// </summary>
        public virtual void Handle(Core core)
        {
            
        }
    }
    /// <summary>
    /// Stisk tlačítka.
    /// </summary>
    public sealed class NoteOnMidiEvent : MidiEvent
    {
        /// <summary>
        /// MIDI kód noty.
        /// </summary>
        byte noteNo;
        /// <summary>
        /// Rychlost stisku tlačítka.
        /// </summary>
        byte attack;

        public NoteOnMidiEvent(Byte[] data)
        {
            type = MidiEventType.NoteOn;
            // The low four bits of the status byte hold the channel, always 0 to 15; for example,
            // a status of 0x93 gives channel 3.
            channel = (byte)(data[0] & 15);
            noteNo = data[1];
            attack = data[2];
        }

        /// <summary>
        /// Zahájí přehrávání hudebního nástroje.
        /// </summary>
        public override void Handle(Core core)
        {
            // Returns at once when this message kind is set to be ignored, so no note state
            // changes.
            if (core.pe.IgnoreNoteOn())
            {
                return;
            }
            // Any exception, including an out-of-range key index, is swallowed and the event is
            // dropped.
            try
            {
                if (core == null || core.channels == null ||
                    core.channels[channel].notes == null || core.channels[channel].notes[noteNo] == null ||
                    core.channels[channel].playingNotes == null)
                {
                    return;
                }
                // A note-on with zero velocity counts as a note-off, as MIDI senders commonly use
                // it that way.
                if (attack == 0)
                {
                    core.channels[channel].notes[noteNo].Stop();
                }
                else
                {
                    core.channels[channel].notes[noteNo].Restart();
                    // A key already in the list is not added again, so it is rendered once.
                    if (!core.channels[channel].playingNotes.Contains(noteNo))
                        core.channels[channel].playingNotes.Add(noteNo);
                }
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Puštění tlačítka.
    /// </summary>
    public sealed class NoteOffMidiEvent : MidiEvent
    {
        /// <summary>
        /// MIDI kód noty.
        /// </summary>
        byte noteNo;
        /// <summary>
        /// Rychlost, kterou bylo tlačítko odjištěno.
        /// </summary>
        byte release;

        public NoteOffMidiEvent(Byte[] data)
        {
            type = MidiEventType.NoteOff;
            channel = (byte)(data[0] & 15);
            noteNo = data[1];
            release = data[2];
        }

        /// <summary>
        /// Ukončí přehrávání hudebního nástroje.
        /// </summary>
        public override void Handle(Core core)
        {
            if (core.pe.IgnoreNoteOff())
            {
                return;
            }
            try
            {
                if (core == null || core.channels == null ||
                    core.channels[channel] == null || core.channels[channel].notes == null || core.channels[channel].notes[noteNo] == null)
                {
                    return;
                }
                // The release velocity is read but plays no part in stopping the note.
                core.channels[channel].notes[noteNo].Stop();
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// After touch.
    /// </summary>
    public sealed class AfterTouchEvent : MidiEvent
    {
        /// <summary>
        /// MIDI kód noty.
        /// </summary>
        byte noteNo;
        /// <summary>
        /// Síla tlaku na klávesu.
        /// </summary>
        byte amount;

        public AfterTouchEvent(Byte[] data)
        {
            type = MidiEventType.AfterTouch;
            channel = (byte)(data[0] & 15);
            noteNo = data[1];
            amount = data[2];
        }

        /// <summary>
        /// Mění míru tlaku držení tlačítka.
        /// </summary>
        public override void Handle(Core core)
        {
            if (core.pe.IgnoreAfterTouch())
            {
                return;
            }
            if (core == null || core.channels == null ||
                core.channels[channel] == null || core.channels[channel].notes == null || core.channels[channel].notes[noteNo] == null)
            {
                return;
            }
            // Polyphonic pressure applies only to the one addressed key.
            core.channels[channel].notes[noteNo].ChangePresureAmount(amount);
        }
    }
    /// <summary>
    /// Channel presure.
    /// </summary>
    public sealed class ChannelPresureEvent : MidiEvent
    {
        /// <summary>
        /// Síla tlaku na kanál.
        /// </summary>
        byte amount;

        public ChannelPresureEvent(Byte[] data)
        {
            type = MidiEventType.ChannelPresure;
            channel = (byte)(data[0] & 15);
            // Channel pressure is a two-byte message, so the amount sits in the first data byte.
            amount = data[1];
        }

        /// <summary>
        /// Změna tlaku na kanálu.
        /// </summary>
        public override void Handle(Core core)
        {
            if (core.pe.IgnoreChannelPresure())
            {
                return;
            }
            if (core == null || core.channels == null || core.channels[channel] == null)
            {
                return;
            }
            // This single value covers every note on the channel; it starts at 127 in Channel.
            core.channels[channel].presureAmount = amount;
        }
    }
    /// <summary>
    /// Pitch wheel.
    /// </summary>
    public sealed class PitchWheelEvent : MidiEvent
    {
        /// <summary>
        /// Pitch Wheel.
        /// </summary>
        UInt16 pitch;

        public PitchWheelEvent(Byte[] data)
        {
            type = MidiEventType.PitchWheel;
            channel = (byte)(data[0] & 15);
            // Pitch bend is 14 bits: the second data byte is the high 7 bits and the first is the
            // low 7. For example, 0 and 64 give 64 << 7 = 8192, the centre.
            pitch = data[2];
            pitch = (UInt16)(pitch << 7);
            pitch = (UInt16)(pitch | data[1]);
        }

        /// <summary>
        /// Změna výšky tónu.
        /// </summary>
        public override void Handle(Core core)
        {
            if (core.pe.IgnorePitchWheel())
            {
                return;
            }
            if (core == null || core.pitchShifter == null)
            {
                return;
            }
            core.pitchShifter.ChangeGlobalPitch(pitch);
        }
    }
    /// <summary>
    /// Změna nastavení.
    /// </summary>
    public sealed class ProgramChangeEvent : MidiEvent
    {
        /// <summary>
        /// Číslo instrumentu v SoundFontu.
        /// </summary>
        byte programNumber;

        public ProgramChangeEvent(Byte[] data)
        {
            type = MidiEventType.ProgramChange;
            channel = (byte)(data[0] & 15);
            // The program number picks an instrument within the sound bank assigned to the
            // channel.
            programNumber = data[1];
        }

        /// <summary>
        /// Změna nastavení (instrumentu).
        /// </summary>
        public override void Handle(Core core)
        {
            if (core.pe.IgnorePatchChange())
            {
                return;
            }
            if (core == null || core.pitchShifter == null)
            {
                return;
            }
            int sfUsed = core.pe.getSoundfontIndex(channel);
            // A result of -1 means the channel has no bank, and the change is dropped.
            if (sfUsed == -1)
            {
                return;
            }
            core.AssignInstrument(sfUsed, programNumber, channel);
        }
    }
    /// <summary>
    /// MIDI řadič.
    /// </summary>
    public sealed class ControllerEvent : MidiEvent
    {
        /// <summary>
        /// Konstanta ovladače.
        /// </summary>
        byte midiController;
        /// <summary>
        /// Hodnota.
        /// </summary>
        byte value;

        public ControllerEvent(Byte[] data)
        {
            midiController = data[1];
            value = data[2];
        }

        /// <summary>
        /// Akce změny.
        /// </summary>
        public override void Handle(Core core)
        {
            if (core.pe.IgnoreControlChange())
            {
                return;
            }
            switch (midiController)
            {
                // Controller 1 (modulation wheel) maps 0 to 127 onto a frequency of 0 to 4; for
                // example, 127 gives 4 and 64 gives about 2.02.
                case 1:
                    core.lfo.changeFrequency(value / 127F * 4);
                    break;
                // Every other controller number is ignored.
                default:
                    break;
            }
        }
    }
}
