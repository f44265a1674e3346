/*
 * Checks the plug-in end to end the way a host drives it: each test makes a PluginHost, loads
 * banks built by TestBank, sends MIDI bytes and inspects the rendered blocks. Sample 0 of TestBank
 * is a ramp, so the value at the last rendered frame shows how far playback has moved through the
 * sample, which gives the pitch step. MIDI sent with Send takes effect only at the next Render,
 * because Core.Process calls midiHandler.Handle first. The assembly attribute below makes the
 * tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace M_lizer.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// These are generator types as ushort, so a zone can be written as (type, value) pairs.
        /// Plain names only root key 60, so note 60 (0x3C) plays the sample at its own speed.
        /// </summary>
        const ushort Keys = (ushort)GeneratorType.KeyRange, Coarse = (ushort)GeneratorType.CoarseTune, Fine = (ushort)GeneratorType.FineTune,
            SampleId = (ushort)GeneratorType.SampleID, Root = (ushort)GeneratorType.OverridingRootKey;
        static readonly ushort[] Plain = { Root, 60 };

        /// <summary>The ramp sample's position at the last frame, over the frames: the pitch step.</summary>
        static double Step(float[] audio)
        {
            // Four blocks give 1024 frames, so a last value of 2046 / 32767 gives 2046 / 1023 = 2.
            return audio[audio.Length - 1] * 32767 / (audio.Length - 1);
        }

        [Fact]
        public void HostPlaysANoteFromTheBankChosenInTheEditorUntilNoteOff()
        {
            var host = new PluginHost();
            Assert.Same(host.window, host.editor.Parent);
            host.Load("Test", new[] { Plain });
            host.editor.channelSelectors[0].SelectedIndex = 1;
            // Closing the editor and disposing its window before any MIDI shows that the bank
            // choice survives, since EditorClose only detaches the editor.
            host.plugin.EditorClose();
            host.window.Dispose();

            host.Send("C0 00", "90 3C 64");
            // 24 blocks of 256 frames make 6144 frames, more than the 4096-frame ramp, and every
            // block must still hold sound.
            for (int b = 0; b < 24; b++)
                Assert.Contains(host.Render(), v => v != 0);
            host.Send("80 3C 00");
            Assert.All(host.Render(), v => Assert.Equal(0, v));
        }

        [Theory]
        [InlineData("Moje banka", "Moje banka")]
        [InlineData("", null)]
        public void LoadedBankIsOfferedInEveryChannelSelector(string bankName, string shown)
        {
            using (var host = new PluginHost())
            {
                string path = host.Load(bankName, new[] { Plain });
                // An empty bank name is passed as null here and stands for the loaded file's name.
                Assert.All(host.editor.channelSelectors, s => Assert.Equal(new object[] { "zadny", shown ?? Path.GetFileName(path) }, s.Items.Cast<object>()));
            }
        }

        [Fact]
        public void FileThatIsNotASoundFontIsRefused()
        {
            using (var host = new PluginHost())
            {
                string path = Path.GetTempFileName();
                File.WriteAllText(path, "not a SoundFont");
                Assert.Equal("Chybny format souboru.", Assert.Throws<ApplicationException>(() => host.editor.LoadSoundFont(path)).Message);
                File.Delete(path);
                Assert.Empty(host.plugin.core.soundFonts);
                Assert.All(host.editor.channelSelectors, s => Assert.Equal(new object[] { "zadny" }, s.Items.Cast<object>()));
            }
        }

        [Fact]
        public void ChosenBankIsTheChannelsSoundfontIndex()
        {
            using (var host = new PluginHost())
            {
                host.Load("A", new[] { Plain });
                host.Load("B", new[] { Plain });
                // Channel index 4 was never chosen, so it reads -1. Its third entry is B, the
                // second bank loaded, so it reads 1.
                Assert.Equal(-1, host.editor.getSoundfontIndex(4));
                host.editor.channelSelectors[4].SelectedIndex = 2;
                Assert.Equal(1, host.editor.getSoundfontIndex(4));
            }
        }

        /// <summary>
        /// The rows cover four cases. With a bank on channel index 0, program 1 picks the second
        /// instrument. With no bank anywhere, channel 0 gets no instrument. Program 2 lies past
        /// both instruments, so it is dropped. Status C3 uses the bank of channel index 3.
        /// </summary>
        [Theory]
        [InlineData(0, "C0 01", 1)]
        [InlineData(-1, "C0 01", -1)]
        [InlineData(0, "C0 02", -1)]
        [InlineData(3, "C3 01", 1)]
        public void ProgramChangePicksTheNumberedInstrumentOfTheChannelsBank(int bankChannel, string message, int instrument)
        {
            using (var host = new PluginHost())
            {
                host.Load("Test", new[] { Plain }, new[] { Plain });
                if (bankChannel >= 0)
                    host.editor.channelSelectors[bankChannel].SelectedIndex = 1;
                host.Send(message);
                host.Render();
                Channel channel = host.plugin.core.channels[Math.Max(bankChannel, 0)];
                Assert.Same(instrument < 0 ? null : host.plugin.core.soundFonts[0].data.instruments[instrument], channel.instrument);
            }
        }

        /// <summary>
        /// Note 72 over root key 60, or coarse tune +12 semitones, doubles the step. Without a root
        /// key, the sample header's key 60 is used. Fine tune 65486 is -50 cents as a signed 16-bit
        /// value, and 2^(-50/1200) = 0.97153. The last two rows set the pitch wheel to its top and
        /// controller 1 to 127.
        /// </summary>
        [Theory]
        [InlineData(new ushort[] { Root, 60 }, "90 48 64", 2.0)]
        [InlineData(new ushort[] { Root, 60, Coarse, 12 }, "90 3C 64", 2.0)]
        [InlineData(new ushort[] { Coarse, 12 }, "90 3C 64", 2.0)]
        [InlineData(new ushort[] { Root, 60, Fine, 65486 }, "90 3C 64", 0.97153)]
        [InlineData(new ushort[] { Root, 60 }, "90 3C 64;E0 7F 7F", 1.48372)]
        [InlineData(new ushort[] { Root, 60 }, "90 3C 64;B0 01 7F", 1.0088)]
        public void NoteSoundsAtItsPitchShiftedByTheWheels(ushort[] zone, string messages, double step)
        {
            using (var host = PluginHost.Playing(new[] { zone }))
            {
                host.Send(messages.Split(';'));
                Assert.InRange(Step(host.Render(4)), step - 0.005, step + 0.005);
            }
        }

        /// <summary>
        /// The key range holds the low key in the low byte and the high key in the high byte, so 60
        /// | 60 &lt;&lt; 8 admits only note 60. Note 61 stays silent, while a zone with no range
        /// sounds for note 64.
        /// </summary>
        [Theory]
        [InlineData(new ushort[] { Keys, 60 | 60 << 8, Root, 60 }, "90 3C 64", true)]
        [InlineData(new ushort[] { Keys, 60 | 60 << 8, Root, 60 }, "90 3D 64", false)]
        [InlineData(new ushort[] { Root, 60 }, "90 40 64", true)]
        public void NoteSoundsFromTheZonesWhoseKeyRangeHoldsIt(ushort[] zone, string noteOn, bool sounds)
        {
            using (var host = PluginHost.Playing(new[] { zone }))
            {
                host.Send(noteOn);
                Assert.Equal(sounds, host.Render().Any(v => v != 0));
            }
        }

        [Theory]
        [InlineData("80 3C 00")]
        [InlineData("90 3C 00")]
        public void NoteOffOrVelocityZeroSilencesTheNote(string noteOff)
        {
            using (var host = PluginHost.Playing(new[] { Plain }))
            {
                host.Send("90 3C 64");
                Assert.Contains(host.Render(), v => v != 0);
                host.Send(noteOff);
                Assert.All(host.Render(), v => Assert.Equal(0, v));
            }
        }

        [Fact]
        public void NoteOnAgainBeforeTheNextBlockPlaysTheNoteOnce()
        {
            using (var once = PluginHost.Playing(new[] { Plain }))
            using (var again = PluginHost.Playing(new[] { Plain }))
            {
                once.Send("90 3C 64");
                again.Send("90 3C 64", "80 3C 00", "90 3C 64");
                // Off and on again in one batch must give exactly the samples of a single note-on.
                Assert.Equal(once.Render(), again.Render());
            }
        }

        /// <summary>
        /// Both zones sound. Pressure 64 must scale their sum by 64/127 once, not once per zone.
        /// </summary>
        [Theory]
        [InlineData("A0 3C 40")]
        [InlineData("D0 40")]
        public void PressureScalesTheNoteOnceOverAllItsZones(string pressure)
        {
            using (var full = PluginHost.Playing(new[] { Plain, Plain }))
            using (var pressed = PluginHost.Playing(new[] { Plain, Plain }))
            {
                full.Send("90 3C 64");
                pressed.Send("90 3C 64", pressure);
                float[] expected = full.Render(), actual = pressed.Render();
                for (int i = 0; i < expected.Length; i++)
                    Assert.Equal(expected[i] * 64 / 127, actual[i], 6);
            }
        }

        [Theory]
        [InlineData(0, "90 3E 64")]
        [InlineData(1, "80 3C 00")]
        [InlineData(2, "A0 3C 40")]
        [InlineData(3, "D0 40")]
        [InlineData(4, "E0 7F 7F")]
        [InlineData(5, "C0 01")]
        [InlineData(6, "B0 01 7F")]
        public void TickedIgnoreBoxDropsItsKindOfMessage(int box, string message)
        {
            // play(null) sends nothing after the first note, play(false) sends the message with
            // the box clear, and play(true) sends it with the box ticked. Root key 48 on the
            // second instrument makes program change 1 audible, and the first Render applies
            // program 0 and note 60 before the box is touched.
            Func<bool?, float[]> play = ignore =>
            {
                using (var host = PluginHost.Playing(new[] { Plain }, new[] { new ushort[] { Root, 48 } }))
                {
                    host.Send("90 3C 64");
                    host.Render();
                    var e = host.editor;
                    if (ignore.HasValue)
                    {
                        new[] { e.ignoreNoteOn, e.ignoreNoteOff, e.ignoreAfterTouch, e.ignoreChannelPresure, e.ignorePitchWheel, e.ignorePatchChange, e.ignoreControlChange }[box].Checked = ignore.Value;
                        host.Send(message);
                    }
                    return host.Render(2);
                }
            };
            Assert.NotEqual(play(null), play(false));
            Assert.Equal(play(null), play(true));
        }

        [Fact]
        public void InterpolationChoiceChangesHowSamplesAreRead()
        {
            var audio = Enumerable.Range(0, 4).Select(choice =>
            {
                // The sine sample at note 61, a semitone above its root, is read between stored
                // frames. The first four selector entries must all give different audio.
                using (var host = PluginHost.Playing(new[] { new ushort[] { Root, 60, SampleId, 1 } }))
                {
                    host.editor.interpolationSelector.SelectedIndex = choice;
                    host.Send("90 3D 64");
                    return host.Render();
                }
            }).ToList();
            for (int i = 0; i < audio.Count; i++)
                for (int j = i + 1; j < audio.Count; j++)
                    Assert.NotEqual(audio[i], audio[j]);
            // These check the interpolations directly on the points 0, 1, 8, 27 at positions 0 to
            // 3.
            Assert.Equal(0.125f, PitchShifter.CubicInterpolation(new float[] { 0, 1, 8, 27 }, 0.5f));
            Assert.Equal(3f, PitchShifter.CubicInterpolation(new float[] { 0, 1, 8, 27 }, 1.5f));
            Assert.Equal(17.5f, PitchShifter.QuadraticInterpolation(new float[] { 0, 1, 8, 27 }, 2.5f));
        }
    }
}
