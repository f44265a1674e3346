// Stands in for a VST host (a DAW): it opens the plug-in's editor in a window and, once the window
// is closed, plays a text file of timed MIDI messages through the plug-in into a WAV file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jacobi.Vst.Core;
using Jacobi.Vst.Core.Plugin;
using M_lizer;

namespace Host
{
    static class Program
    {
        const int SampleRate = 44100, BlockSize = 512;

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Host.exe <events.txt> <out.wav>");
                return 2;
            }
            var events = new List<Tuple<long, byte[]>>();
            string[] lines = File.ReadAllLines(args[0]);
            for (int n = 0; n < lines.Length; n++)
            {
                if (lines[n].Trim() == "")
                    continue;
                Tuple<long, byte[]> midiEvent = ReadEvent(lines[n]);
                if (midiEvent == null)
                {
                    Console.Error.WriteLine("{0}, line {1}: not <time in ms> <status byte> <data bytes> in hex: {2}", args[0], n + 1, lines[n]);
                    return 1;
                }
                events.Add(midiEvent);
            }

            IVstPluginCommandStub plugin = new PluginCommandStub();
            plugin.SetSampleRate(SampleRate);
            var window = new Form { Text = "M_lizer", AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            plugin.EditorOpen(window.Handle);
            window.FormClosing += (sender, e) => plugin.EditorClose();
            Application.Run(window);

            // Times in ms become frames; the playing goes on one second past the last event.
            var pending = events.Select(e => Tuple.Create(e.Item1 * SampleRate / 1000, e.Item2)).OrderBy(e => e.Item1).ToList();
            long frames = (events.Count == 0 ? 0 : events.Max(e => e.Item1) + 1000) * SampleRate / 1000;
            var outputs = new[] { new VstAudioBuffer(BlockSize), new VstAudioBuffer(BlockSize) };
            var audio = new List<short>();
            for (long start = 0; start < frames; start += BlockSize)
            {
                int due = pending.TakeWhile(e => e.Item1 < start + BlockSize).Count();
                plugin.ProcessEvents(pending.Take(due).Select(e => new VstMidiEvent(e.Item2)).ToArray());
                pending.RemoveRange(0, due);
                plugin.ProcessReplacing(new VstAudioBuffer[0], outputs);
                for (int i = 0; i < BlockSize; i++)
                    foreach (VstAudioBuffer output in outputs)
                        audio.Add((short)(Math.Max(-1, Math.Min(1, output[i])) * 32767));
            }
            WriteWave(args[1], audio);
            return 0;
        }

        /// <summary>
        /// Reads "time status data..." (the bytes in hex) where the data bytes are as many as the
        /// status needs; null where the line does not read so.
        /// </summary>
        static Tuple<long, byte[]> ReadEvent(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            long time;
            if (!long.TryParse(words[0], out time) || time < 0 || words.Length < 2)
                return null;
            var data = new byte[words.Length - 1];
            for (int b = 0; b < data.Length; b++)
                if (!byte.TryParse(words[b + 1], System.Globalization.NumberStyles.AllowHexSpecifier, null, out data[b]))
                    return null;
            int status = data[0] >> 4;
            int dataBytes = status == 0xC || status == 0xD ? 1 : 2;
            if (status < 0x8 || (status != 0xF && data.Length != dataBytes + 1))
                return null;
            return Tuple.Create(time, data);
        }

        /// <summary>
        /// 16-bit stereo PCM at the sample rate.
        /// </summary>
        static void WriteWave(string path, List<short> audio)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + audio.Count * 2);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)2);
                writer.Write(SampleRate);
                writer.Write(SampleRate * 4);
                writer.Write((short)4);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(audio.Count * 2);
                foreach (short sample in audio)
                    writer.Write(sample);
            }
        }
    }
}
