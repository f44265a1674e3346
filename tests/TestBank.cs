/*
 * Writes the bank's parts into separate in-memory writers, then nests them as a RIFF chunk holding
 * LIST chunks for info, sample data and the preset and instrument tables. Instrument records point
 * to bag indexes and bags point to generator indexes, which are counted in bags and gens as zones
 * are written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace M_lizer.Tests
{
    /// <summary>
    /// Builds a small SoundFont 2 bank: sample 0 is a ramp (value n at frame n, root key 60),
    /// sample 1 a sine; one instrument per argument, one zone per generator list of
    /// (type, value) pairs, SampleID 0 where a zone names none; one preset.
    /// </summary>
    static class TestBank
    {
        const int SampleLength = 4096;

        public static byte[] Build(string bankName, params ushort[][][] instruments)
        {
            var samples = new BinaryWriter(new MemoryStream());
            for (int n = 0; n < SampleLength; n++) samples.Write((short)n);
            // The 92 zero bytes are 46 frames of padding after each sample, which is why sample s
            // starts at s * (4096 + 46).
            samples.Write(new byte[92]);
            for (int n = 0; n < SampleLength; n++) samples.Write((short)(10000 * Math.Sin(n * 0.3)));
            samples.Write(new byte[92]);

            var inst = new BinaryWriter(new MemoryStream());
            var ibag = new BinaryWriter(new MemoryStream());
            var igen = new BinaryWriter(new MemoryStream());
            int bags = 0, gens = 0;
            // An empty instrument is added last, so the last real instrument's zones end at the
            // bag index it records.
            foreach (ushort[][] zones in instruments.Concat(new[] { new ushort[0][] }))
            {
                inst.Write(Name("I")); inst.Write((short)bags);
                foreach (ushort[] zone in zones)
                {
                    ibag.Write((short)gens); ibag.Write((short)0); bags++;
                    // A zone without SampleID gets SampleID 0, the ramp.
                    var pairs = Enumerable.Range(0, zone.Length / 2).Any(g => zone[2 * g] == (ushort)GeneratorType.SampleID) ? zone : zone.Concat(new ushort[] { (ushort)GeneratorType.SampleID, 0 }).ToArray();
                    foreach (ushort word in pairs) igen.Write(word);
                    gens += pairs.Length / 2;
                }
            }
            // A closing bag and a closing generator of four zero bytes end the two lists.
            ibag.Write((short)gens); ibag.Write((short)0);
            igen.Write(0);

            var shdr = new BinaryWriter(new MemoryStream());
            for (int s = 0; s < 3; s++)
            {
                // Three headers are written, and the third starts past both samples. Their fields
                // are start, end, loop start, loop end and sample rate, then original pitch 60.
                uint start = (uint)(s * (SampleLength + 46));
                shdr.Write(Name("S"));
                foreach (uint at in new uint[] { start, start + SampleLength, start + 8, start + SampleLength - 96, 44100 }) shdr.Write(at);
                shdr.Write((byte)60); shdr.Write((byte)0); shdr.Write((short)0); shdr.Write((short)1);
            }

            byte[] info = Chunk("ifil", new byte[] { 2, 0, 1, 0 });
            // INAM is padded with nulls to an even length: "Test" (4 characters) becomes 6 bytes,
            // and "A" (1 character) becomes 2.
            if (bankName != "") info = info.Concat(Chunk("INAM", Encoding.ASCII.GetBytes(bankName + "\0\0").Take((bankName.Length + 2) & ~1).ToArray())).ToArray();
            byte[] body = Encoding.ASCII.GetBytes("sfbk")
                .Concat(List("INFO", info))
                .Concat(List("sdta", Chunk("smpl", Bytes(samples))))
                .Concat(List("pdta",
                    Chunk("phdr", Name("P").Concat(new byte[] { 0, 0, 0, 0, 0, 0 }).Concat(new byte[12]).Concat(Name("EOP")).Concat(new byte[] { 0, 0, 0, 0, 1, 0 }).Concat(new byte[12]).ToArray()),
                    Chunk("pbag", new byte[] { 0, 0, 0, 0, 1, 0, 0, 0 }),
                    Chunk("pmod", new byte[10]),
                    Chunk("pgen", new byte[] { 41, 0, 0, 0, 0, 0, 0, 0 }),
                    Chunk("inst", Bytes(inst)), Chunk("ibag", Bytes(ibag)), Chunk("imod", new byte[10]),
                    Chunk("igen", Bytes(igen)), Chunk("shdr", Bytes(shdr))))
                .ToArray();
            return Chunk("RIFF", body);
        }

        static byte[] Name(string name)
        {
            return Encoding.ASCII.GetBytes(name.PadRight(20, '\0'));
        }

        static byte[] Bytes(BinaryWriter writer)
        {
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        /// <summary>
        /// A chunk is the id, the body length from BitConverter, then the body; no pad byte is
        /// added for an odd body.
        /// </summary>
        static byte[] Chunk(string id, byte[] body)
        {
            return Encoding.ASCII.GetBytes(id).Concat(BitConverter.GetBytes(body.Length)).Concat(body).ToArray();
        }

        /// <summary>
        /// A LIST chunk's body is the four-letter type followed by the chunks unchanged.
        /// </summary>
        static byte[] List(string type, params byte[][] chunks)
        {
            return Chunk("LIST", Encoding.ASCII.GetBytes(type).Concat(chunks.SelectMany(c => c)).ToArray());
        }
    }
}
