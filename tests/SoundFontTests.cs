/*
 * Feeds the SoundFont parser banks from TestBank that have been altered byte by byte. Latin-1 maps
 * each byte to one character and back, so string Replace can patch the bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace M_lizer.Tests
{
    public class SoundFontTests
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        [Theory]
        [InlineData("sfbk", "WAVE")]
        [InlineData("INAM\x0C\0\0\0", "INAM\xFF\xFF\xFF\x7F")]
        [InlineData("smpl", "xmpl")]
        [InlineData("pbag", "xbag")]
        [InlineData("\x35\0\x01\0", "\x35\0\x09\0")]
        public void BrokenFileIsRefused(string part, string broken)
        {
            string file = Latin1.GetString(TestBank.Build("Moje banka", new[] { new ushort[] { 58, 60, 53, 1 } }));
            // Contains makes sure the piece really occurs, so the replacement changes the file.
            Assert.Contains(part, file);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Latin1.GetBytes(file.Replace(part, broken)));
            Assert.Equal("Chybny format souboru.", Assert.Throws<ApplicationException>(() => new SoundFont(path)).Message);
            File.Delete(path);
        }

        [Fact]
        public void SubChunkAfterSmplIsSkipped()
        {
            byte[] bank = TestBank.Build("Moje banka", new[] { new ushort[] { 58, 60 } });
            string file = Latin1.GetString(bank);
            // The int just before sdta is the size of its LIST. pdta's LIST header starts 8 bytes
            // before pdta, which is where the new chunk goes, at the end of sdta.
            int sdtaSize = file.IndexOf("sdta") - 4, pdtaList = file.IndexOf("pdta") - 8;
            byte[] sm24 = Latin1.GetBytes("sm24\x02\0\0\0\0\0");
            byte[] withSm24 = bank.Take(pdtaList).Concat(sm24).Concat(bank.Skip(pdtaList)).ToArray();
            BitConverter.GetBytes(BitConverter.ToInt32(bank, sdtaSize) + sm24.Length).CopyTo(withSm24, sdtaSize);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, withSm24);
            Assert.Single(new SoundFont(path).data.instruments);
            File.Delete(path);
        }
    }
}
