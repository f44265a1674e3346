// Stands in for VST.NET's VstMidiEvent: one MIDI message that the host hands to the plug-in.
namespace Jacobi.Vst.Core
{
    public class VstMidiEvent
    {
        public VstMidiEvent(byte[] data)
        {
            Data = data;
        }

        /// <summary>The message's bytes: the status byte, then its data bytes.</summary>
        public byte[] Data { get; private set; }
    }
}
