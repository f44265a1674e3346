using System.Collections.Generic;

namespace M_lizer
{
    /// <summary>
    /// Zpracovatel MIDI.
    /// </summary>
    public class MidiHandler
    {
        /// <summary>
        /// Načtené MIDI události.
        /// </summary>
        List<MidiEvent> midiEvents;
        Core core;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public MidiHandler(Core core)
        {
            midiEvents = new List<MidiEvent>();
            this.core = core;
        }

        /// <summary>
        /// Přidání MIDI události.
        /// </summary>
        /// <param name="midiEvent">Přidávaná událost.</param>
        public void AddEvent(MidiEvent midiEvent)
        {
            midiEvents.Add(midiEvent);
        }
        /// <summary>
        /// Zpracování uložených MIDI událostí.
        /// </summary>
        public void Handle()
        {
            // Events run in arrival order. Each one is removed only after its Handle returns, and
            // events added meanwhile run in the same pass.
            while (midiEvents.Count > 0)
            {
                midiEvents[0].Handle(core);
                midiEvents.RemoveAt(0);
            }
        }
    }
}
