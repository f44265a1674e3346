// Stands in for VST.NET's IVstPluginCommandStub: the calls a host makes on the plug-in, only those used here.
using System;

namespace Jacobi.Vst.Core.Plugin
{
    public interface IVstPluginCommandStub
    {
        void SetSampleRate(float sampleRate);
        bool ProcessEvents(VstMidiEvent[] events);
        void ProcessReplacing(VstAudioBuffer[] inputs, VstAudioBuffer[] outputs);
        bool EditorOpen(IntPtr hWnd);
        void EditorClose();
    }
}
