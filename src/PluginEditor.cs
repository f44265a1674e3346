/*
 * Builds the plug-in's window content and holds the choices that the rest of the plug-in reads
 * back: a bank per MIDI channel, seven checkboxes that drop kinds of MIDI messages, and the
 * interpolation kind. Loading a bank adds it to core.soundFonts and its name to every channel's
 * list in the same step, so position i + 1 in each list matches core.soundFonts[i]. Other code
 * polls getSoundfontIndex and the Ignore methods. A change of interpolation is pushed straight
 * into core.pitchShifter.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace M_lizer
{
    /// <summary>
    /// Editor pluginu: načtení SoundFontů, volba SoundFontu pro každý MIDI kanál, ignorované
    /// MIDI zprávy a interpolace.
    /// </summary>
    public class PluginEditor : UserControl
    {
        Core core;
        /// <summary>
        /// Volba SoundFontu pro každý MIDI kanál; položka 0 je "zadny", položka i + 1 je i-tý načtený SoundFont.
        /// </summary>
        public ComboBox[] channelSelectors;
        public CheckBox ignoreNoteOn, ignoreNoteOff, ignoreAfterTouch, ignoreChannelPresure,
            ignorePitchWheel, ignorePatchChange, ignoreControlChange;
        public ComboBox interpolationSelector;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="core">Jádro aplikace.</param>
        public PluginEditor(Core core)
        {
            this.core = core;
            Size = new Size(720, 280);

            Button loadButton = new Button { Text = "Nacist SoundFont...", Location = new Point(10, 10), Width = 160 };
            loadButton.Click += LoadButtonClick;
            Controls.Add(loadButton);

            channelSelectors = new ComboBox[16];
            for (int c = 0; c < channelSelectors.Length; c++)
            {
                // Two columns of eight: c / 8 picks the column and c % 8 the row, so index 9
                // (shown as Kanal 10) lands at x = 250, y = 78.
                int x = 10 + 240 * (c / 8), y = 50 + 28 * (c % 8);
                Controls.Add(new Label { Text = "Kanal " + (c + 1), Location = new Point(x, y + 3), Width = 70 });
                channelSelectors[c] = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(x + 70, y), Width = 150 };
                channelSelectors[c].Items.Add("zadny");
                // Index 0 is the no-bank entry, which getSoundfontIndex turns into -1.
                channelSelectors[c].SelectedIndex = 0;
                Controls.Add(channelSelectors[c]);
            }

            ignoreNoteOn = AddCheckBox("Ignorovat Note On", 0);
            ignoreNoteOff = AddCheckBox("Ignorovat Note Off", 1);
            ignoreAfterTouch = AddCheckBox("Ignorovat After Touch", 2);
            ignoreChannelPresure = AddCheckBox("Ignorovat Channel Presure", 3);
            ignorePitchWheel = AddCheckBox("Ignorovat Pitch Wheel", 4);
            ignorePatchChange = AddCheckBox("Ignorovat zmenu instrumentu", 5);
            ignoreControlChange = AddCheckBox("Ignorovat MIDI radic", 6);

            Controls.Add(new Label { Text = "Interpolace", Location = new Point(490, 221), Width = 80 });
            interpolationSelector = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(570, 218), Width = 120 };
            // The items are the enum values themselves, in Enum.GetValues order, so the handler
            // can cast SelectedItem straight back.
            foreach (InterpolationType type in Enum.GetValues(typeof(InterpolationType)))
                interpolationSelector.Items.Add(type);
            // This reads core.pitchShifter, so Core must create its PitchShifter before this
            // editor, as its constructor does. The value is set before the handler is attached, so
            // this first selection does not write back.
            interpolationSelector.SelectedItem = core.pitchShifter.intepolationType;
            interpolationSelector.SelectedIndexChanged += (sender, e) =>
                core.pitchShifter.intepolationType = (InterpolationType)interpolationSelector.SelectedItem;
            Controls.Add(interpolationSelector);
        }

        private CheckBox AddCheckBox(string text, int row)
        {
            CheckBox checkBox = new CheckBox { Text = text, Location = new Point(490, 50 + 24 * row), Width = 220 };
            Controls.Add(checkBox);
            return checkBox;
        }

        /// <summary>
        /// Načte SoundFont ze souboru a nabídne ho všem kanálům. Soubor, který není SoundFont,
        /// vyvolá ApplicationException parseru a nic se nepřidá.
        /// </summary>
        public void LoadSoundFont(string filePath)
        {
            // The parser throws here on a bad file before anything is added, so a failed load
            // leaves both the bank list and the selectors as they were.
            SoundFont soundFont = new SoundFont(filePath);
            core.soundFonts.Add(soundFont);
            // An empty bank name falls back to the file name, so a nameless bank from a.sf2 is
            // listed as a.sf2.
            string name = soundFont.info.bankName != "" ? soundFont.info.bankName : Path.GetFileName(filePath);
            foreach (ComboBox selector in channelSelectors)
                selector.Items.Add(name);
        }

        private void LoadButtonClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "SoundFont (*.sf2)|*.sf2" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                // Only ApplicationException, the parser's error for a bad file, is shown to the
                // user; other exceptions are not caught here.
                try
                {
                    LoadSoundFont(dialog.FileName);
                }
                catch (ApplicationException ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Index SoundFontu zvoleného pro MIDI kanál, -1 pro žádný.
        /// </summary>
        public int getSoundfontIndex(int channel)
        {
            // With two banks loaded, selecting the third entry (index 2) gives bank 1, and the
            // zadny entry gives -1.
            return channelSelectors[channel].SelectedIndex - 1;
        }

        /// <summary>
        /// Each of these reads the checkbox's current state on every call; nothing is cached.
        /// </summary>
        public bool IgnoreNoteOn() { return ignoreNoteOn.Checked; }
        public bool IgnoreNoteOff() { return ignoreNoteOff.Checked; }
        public bool IgnoreAfterTouch() { return ignoreAfterTouch.Checked; }
        public bool IgnoreChannelPresure() { return ignoreChannelPresure.Checked; }
        public bool IgnorePitchWheel() { return ignorePitchWheel.Checked; }
        public bool IgnorePatchChange() { return ignorePatchChange.Checked; }
        public bool IgnoreControlChange() { return ignoreControlChange.Checked; }
    }
}
