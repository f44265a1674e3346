using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jacobi.Vst.Core;

namespace M_lizer.Tests
{
    /// <summary>
    /// Drives the plug-in as a host does: sample rate, the editor in a window, MIDI, audio blocks.
    /// </summary>
    sealed class PluginHost : IDisposable
    {
        public readonly PluginCommandStub plugin = new PluginCommandStub();
        public readonly Form window = new Form();
        public readonly PluginEditor editor;

        public PluginHost()
        {
            plugin.SetSampleRate(44100);
            plugin.EditorOpen(window.Handle);
            editor = (PluginEditor)window.Controls[0];
        }

        /// <summary>
        /// Loads a TestBank in the editor from a file, which it then deletes; gives the file's path.
        /// </summary>
        public string Load(string bankName, params ushort[][][] instruments)
        {
            string path = Path.Combine(Path.GetTempPath(), "m_lizer_" + Guid.NewGuid() + ".sf2");
            File.WriteAllBytes(path, TestBank.Build(bankName, instruments));
            editor.LoadSoundFont(path);
            File.Delete(path);
            return path;
        }

        /// <summary>
        /// Loads a TestBank built from the instruments, chooses it for MIDI channel 1 and sends program 0.
        /// </summary>
        public static PluginHost Playing(params ushort[][][] instruments)
        {
            var host = new PluginHost();
            host.Load("Test", instruments);
            host.editor.channelSelectors[0].SelectedIndex = 1;
            host.Send("C0 00");
            return host;
        }

        /// <summary>
        /// Sends MIDI messages written as hex bytes, e.g. "90 3C 64".
        /// </summary>
        public void Send(params string[] messages)
        {
            plugin.ProcessEvents(messages.Select(m => new VstMidiEvent(m.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray())).ToArray());
        }

        /// <summary>
        /// Renders blocks of 256 frames in two channels and gives the first channel's samples.
        /// </summary>
        public float[] Render(int blocks = 1)
        {
            var audio = new float[0];
            for (int b = 0; b < blocks; b++)
            {
                var outputs = new[] { new VstAudioBuffer(256), new VstAudioBuffer(256) };
                plugin.ProcessReplacing(new VstAudioBuffer[0], outputs);
                audio = audio.Concat(Enumerable.Range(0, 256).Select(i => outputs[0][i])).ToArray();
            }
            return audio;
        }

        public void Dispose()
        {
            window.Dispose();
        }
    }
}
