using System;
using System.Windows.Forms;
using Jacobi.Vst.Core;
using Jacobi.Vst.Core.Plugin;

namespace M_lizer
{
    /// <summary>
    /// Třída, kterou volá hostitel (VST host): předává jádru MIDI události a bloky zvuku a otevírá editor.
    /// </summary>
    public class PluginCommandStub : IVstPluginCommandStub
    {
        public Core core = new Core();

        public void SetSampleRate(float sampleRate)
        {
            core.lfo = new LowFrequencyOscilator((uint)sampleRate);
        }

        /// <summary>
        /// Each message becomes its MidiEvent by the status byte's high nibble; other kinds are dropped.
        /// </summary>
        public bool ProcessEvents(VstMidiEvent[] events)
        {
            foreach (VstMidiEvent midiEvent in events)
            {
                byte[] data = midiEvent.Data;
                switch (data[0] & 0xF0)
                {
                    case 0x80: core.midiHandler.AddEvent(new NoteOffMidiEvent(data)); break;
                    case 0x90: core.midiHandler.AddEvent(new NoteOnMidiEvent(data)); break;
                    case 0xA0: core.midiHandler.AddEvent(new AfterTouchEvent(data)); break;
                    case 0xB0: core.midiHandler.AddEvent(new ControllerEvent(data)); break;
                    case 0xC0: core.midiHandler.AddEvent(new ProgramChangeEvent(data)); break;
                    case 0xD0: core.midiHandler.AddEvent(new ChannelPresureEvent(data)); break;
                    case 0xE0: core.midiHandler.AddEvent(new PitchWheelEvent(data)); break;
                }
            }
            return true;
        }

        public void ProcessReplacing(VstAudioBuffer[] inputs, VstAudioBuffer[] outputs)
        {
            core.Process(outputs);
        }

        /// <summary>
        /// Opens the editor inside the host's window.
        /// </summary>
        public bool EditorOpen(IntPtr hWnd)
        {
            Control.FromHandle(hWnd).Controls.Add(core.pe);
            return true;
        }

        /// <summary>
        /// Takes the editor out of the host's window; the editor stays, with the user's choices.
        /// </summary>
        public void EditorClose()
        {
            core.pe.Parent = null;
        }
    }
}
