/*
 * Reads a SoundFont 2 RIFF file into memory. The constructor checks the RIFF/sfbk header and then
 * reads three LIST chunks in a fixed order: INFO text fields, the sdta sample block converted to
 * floats, and the pdta tables. Data first reads each pdta subchunk into a flat array. LinkClasses
 * then slices those arrays by the start indices each record carries, so zones get their generators
 * and modulators, instrument zones get a sample header, presets and instruments get their zones,
 * and presets get the instruments their generators name. A bad tag, size or index throws
 * ApplicationException.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;

namespace M_lizer
{
    /// <summary>
    ///     Obsahuje metody pro načtení a použití SoundFontu.
    /// </summary>
    public class SoundFont
    {
        /// <summary>
        /// Used only while the constructor runs; the finally block closes it, so it cannot be read
        /// from afterwards.
        /// </summary>
        private BinaryReader br;
        /// <summary>
        ///     Celková velikost souboru.
        /// </summary>
        private UInt32 size;

        /// <summary>
        /// Filled in the order INFO, sdta, pdta; each reader starts where the previous one left the
        /// stream.
        /// </summary>
        public Info info;
        public Sample sample;
        public Data data;
        public SoundFont(string filePath)
        {
            // The reader is closed once the file is read, or when a check fails.
            br = new BinaryReader(new FileStream(filePath, FileMode.Open, FileAccess.Read));
            // The finally block closes the reader and the file stream whether parsing completes or
            // throws.
            try
            {
                // The first four bytes must be RIFF and, after the 32-bit size, the next four must
                // be sfbk; anything else stops parsing with an exception.
                if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "RIFF") throw new ApplicationException("Chybny format souboru.");
                size = br.ReadUInt32();
                if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "sfbk") throw new ApplicationException("Chybny format souboru.");
                // Each of Info, Sample and Data expects its own LIST tag at the current position,
                // so lists stored in another order are rejected.
                info = new Info(br);
                sample = new Sample(br);
                data = new Data(br);
            }
            finally
            {
                br.Close();
            }
        }
    }

    /// <summary>
    /// Text and version fields from the INFO list; a field whose subchunk is absent keeps its
    /// initial value.
    /// </summary>
    public class Info
    {
        public String verSoundFont = "";
        public String waveTableSoundEngine = "";
        public String bankName = "";
        public String dataROM = "";
        public String creationDate = "";
        public String author = "";
        public String targetProduct = "";
        public String copyright = "";
        public String comments = "";
        public String tools = "";
        public String verROM = "";

        /// <summary>
        /// listSize counts from just after the size field, so the loop bound startPos + listSize
        /// includes the four-byte INFO tag read next.
        /// </summary>
        public Info(BinaryReader br)
        {
            if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "LIST") throw new ApplicationException("Chybny format souboru.");
            long listSize = br.ReadUInt32();
            long startPos = br.BaseStream.Position;
            if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "INFO") throw new ApplicationException("Chybny format souboru.");

            while (startPos + listSize > br.BaseStream.Position)
            {
                string header = Encoding.ASCII.GetString(br.ReadBytes(4));
                int size = br.ReadInt32();
                // Each subchunk size is checked against the bytes left in the stream before
                // anything is read, so a negative or oversized size throws instead of reading past
                // the end.
                if (size < 0 || size > br.BaseStream.Length - br.BaseStream.Position) throw new ApplicationException("Chybny format souboru.");

                // ifil and iver hold two 16-bit words joined as major.minor; words 2 and 1 give
                // "2.1".
                if (header == "ifil") verSoundFont = br.ReadInt16().ToString() + "." + br.ReadInt16().ToString();
                else if (header == "iver") verROM = br.ReadInt16().ToString() + "." + br.ReadInt16().ToString();
                else
                {
                    // Other subchunks are read as ASCII of the declared size and cut at the first
                    // NUL, since RIFF strings are padded with zero bytes; a tag not matched below
                    // is read and dropped.
                    string name = Encoding.ASCII.GetString(br.ReadBytes(size));
                    if (name.IndexOf('\0') >= 0) name = name.Substring(0, name.IndexOf('\0'));
                    switch (header)
                    {
                        case "isng": this.waveTableSoundEngine = name; break;
                        case "INAM": this.bankName = name; break;
                        case "irom": this.dataROM = name; break;
                        case "ICRD": this.creationDate = name; break;
                        case "IENG": this.author = name; break;
                        case "IPRD": this.targetProduct = name; break;
                        case "ICOP": this.copyright = name; break;
                        case "ICMT": this.comments = name; break;
                        case "ISFT": this.tools = name; break;
                    }
                }
            }

        }
    }
    /// <summary>
    /// Holds the smpl data as floats, one per 16-bit sample.
    /// </summary>
    public class Sample
    {
        public Single[] data;

        public Sample(BinaryReader br)
        {
            if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "LIST") throw new ApplicationException("Chybny format souboru.");
            long listSize = br.ReadUInt32();
            // endPos comes from the sdta list size read here, before listSize is reused for smpl,
            // so the final seek clears the whole list.
            long endPos = br.BaseStream.Position + listSize;
            if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "sdta") throw new ApplicationException("Chybny format souboru.");
            // smpl must come first in sdta. The sdta list size is overwritten by the smpl size;
            // what follows smpl in the list, such as sm24, is skipped at the end.
            if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "smpl") throw new ApplicationException("Chybny format souboru.");
            listSize = br.ReadUInt32();
            // The bound keeps the cast to int valid and the read inside the stream.
            if (listSize > Int32.MaxValue || listSize > br.BaseStream.Length - br.BaseStream.Position) throw new ApplicationException("Chybny format souboru.");
            byte[] bytes = br.ReadBytes((int)listSize);
            // Each byte pair is one little-endian signed sample; an odd trailing byte is dropped
            // by the halving and by the a + 1 bound.
            data = new Single[bytes.Length / 2];
            for (Int32 a = 0; a + 1 < bytes.Length; a += 2)
            {
                // Dividing by 32767 maps samples to about -1..1; 16384 gives about 0.5, and -32768
                // gives about -1.00003.
                data[a / 2] = BitConverter.ToInt16(bytes, a) / 32767F;
            }
            // Seeks to the end of sdta so Data starts at the pdta LIST tag.
            br.BaseStream.Position = endPos;
        }
    }
    /// <summary>
    /// Holds the pdta tables. Preset-level tables are public, while the instrument-level ones
    /// (prefixed i) are private and are reached through instruments[].zones after linking.
    /// </summary>
    public class Data
    {
        public Preset[] presets;
        public Zone[] zones;
        public Modulator[] modulators;
        public Generator[] generators;
        Zone[] izones;
        Modulator[] imodulators;
        Generator[] igenerators;
        public Instrument[] instruments;
        public SampleData[] sampleData;
        public Data(BinaryReader br)
        {
            if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "LIST") throw new ApplicationException("Chybny format souboru.");
            long listSize = br.ReadUInt32();
            long startPos = br.BaseStream.Position;
            if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "pdta") throw new ApplicationException("Chybny format souboru.");
            // Stops at the end of the pdta list or at the end of the stream, whichever comes
            // first.
            while (startPos + listSize > br.BaseStream.Position && br.BaseStream.Position != br.BaseStream.Length)
            {
                // The tag is lower-cased, so tags match regardless of case.
                string header = Encoding.ASCII.GetString(br.ReadBytes(4)).ToLower();
                // Stops if the tag used the last bytes of the stream, before the size is read.
                if (br.BaseStream.Position == br.BaseStream.Length)
                    break;
                int size = br.ReadInt32();
                if (size < 0 || size > br.BaseStream.Length - br.BaseStream.Position) throw new ApplicationException("Chybny format souboru.");
                switch (header)
                {
                    case "phdr":
                        ReadPresetHeaders(br, size);
                        break;
                    case "pbag":
                        ReadPresetZoneList(br, size);
                        break;
                    case "pmod":
                        ReadPresetModulatorList(br, size);
                        break;
                    case "pgen":
                        ReadPresetGeneratorList(br, size);
                        break;
                    case "inst":
                        ReadInstrumentHeaders(br, size);
                        break;
                    case "ibag":
                        ReadInstrumentZoneList(br, size);
                        break;
                    case "imod":
                        ReadInstrumentModulatorList(br, size);
                        break;
                    case "igen":
                        ReadInstrumentGeneratorList(br, size);
                        break;
                    case "shdr":
                        ReadSampleHeaders(br, size);
                        break;
                }
            }
            // Linking runs only after all subchunks are read, because the tables refer to each
            // other by index.
            LinkClasses();
        }
        /// <summary>
        /// phdr records are 38 bytes each and the last is the terminal record; length 380 gives 10
        /// records and 9 presets.
        /// </summary>
        private void ReadPresetHeaders(BinaryReader br, Int32 length)
        {
            // Below 38 bytes the count would be -1 and array creation would fail with a different
            // exception.
            if (length < 38) throw new ApplicationException("Chybny format souboru.");
            presets = new Preset[length / 38-1];
            for (int c = 0; c < presets.Length; c++)
                presets[c] = new Preset(br);
            // Reads the terminal record only to move the stream past it. The last real preset's
            // zone count is then taken from the zones table instead.
            new Preset(br);
        }
        private void ReadPresetZoneList(BinaryReader br, Int32 length)
        {
            // Each bag record is 4 bytes. The terminal bag is kept in the array, and the linking
            // code allows for it.
            zones = new Zone[length / 4];
            for (int c = 0; c < zones.Length; c++)
                zones[c] = new Zone(br);
        }
        private void ReadInstrumentZoneList(BinaryReader br, Int32 length)
        {
            izones = new Zone[length / 4];
            for (int c = 0; c < izones.Length; c++)
                izones[c] = new Zone(br);
        }
        private void ReadPresetModulatorList(BinaryReader br, Int32 length)
        {
            // Modulator records are 10 bytes each.
            modulators = new Modulator[length / 10];
            for (int c = 0; c < modulators.Length; c++)
                modulators[c] = new Modulator(br);
        }
        private void ReadInstrumentModulatorList(BinaryReader br, Int32 length)
        {
            imodulators = new Modulator[length / 10];
            for (int c = 0; c < imodulators.Length; c++)
                imodulators[c] = new Modulator(br);
        }
        private void ReadPresetGeneratorList(BinaryReader br, Int32 length)
        {
            // Generator records are 4 bytes each, a type and an amount.
            generators = new Generator[length / 4];
            for (int c = 0; c < generators.Length; c++)
                generators[c] = new Generator(br);
        }
        private void ReadInstrumentGeneratorList(BinaryReader br, Int32 length)
        {
            igenerators = new Generator[length / 4];
            for (int c = 0; c < igenerators.Length; c++)
                igenerators[c] = new Generator(br);
        }
        /// <summary>
        /// inst records are 22 bytes: a 20-byte name and a 16-bit zone index. The terminal record
        /// is dropped as with presets.
        /// </summary>
        private void ReadInstrumentHeaders(BinaryReader br, Int32 length)
        {
            if (length < 22) throw new ApplicationException("Chybny format souboru.");
            instruments = new Instrument[length / 22 - 1];
            for (int c = 0; c < instruments.Length; c++)
                instruments[c] = new Instrument(br);
            new Instrument(br);
        }
        private void ReadSampleHeaders(BinaryReader br, Int32 length)
        {
            // shdr records are 46 bytes, and every record is kept, the terminal one included.
            sampleData = new SampleData[length / 46];
            for (int c = 0; c < sampleData.Length; c++)
                sampleData[c] = new SampleData(br);
        }
        /// <summary>
        /// Throws unless index..index+count-1 fits in length; with index 5, count 3 and length 7,
        /// the sum 8 exceeds 7 and it throws. Parameters are long, so the sum cannot overflow.
        /// </summary>
        private static void CheckRange(long index, long count, long length)
        {
            if (index < 0 || count < 0 || index + count > length)
                throw new ApplicationException("Chybny format souboru.");
        }
        /// <summary>
        /// Needs all eight tables. sampleData may be missing, but then any SampleID generator fails
        /// its range check.
        /// </summary>
        private void LinkClasses()
        {
            if (presets == null || zones == null || modulators == null || generators == null ||
                izones == null || imodulators == null || igenerators == null || instruments == null)
                throw new ApplicationException("Chybny format souboru.");
            int tmpIndex, generatorSize, modulatorSize;
            // A zone's generators run from its own start index to the next zone's start. For the
            // last zone the count is table length minus one minus its index, leaving out the
            // terminal record: 10 generators and a start of 7 give 2.
            for (tmpIndex = 0; tmpIndex < zones.Length; tmpIndex++)
            {
                generatorSize = 0; modulatorSize = 0;
                if (tmpIndex == zones.Length-1)
                {
                    generatorSize = generators.Length - 1 - zones[tmpIndex].generatorIndex;
                    modulatorSize = modulators.Length - 1 - zones[tmpIndex].modulatorIndex;
                }
                else
                {
                    generatorSize = zones[tmpIndex + 1].generatorIndex - zones[tmpIndex].generatorIndex;
                    modulatorSize = zones[tmpIndex + 1].modulatorIndex - zones[tmpIndex].modulatorIndex;
                }
                // Start indices that decrease give a negative count, and that is caught here
                // before any array is allocated.
                CheckRange(zones[tmpIndex].generatorIndex, generatorSize, generators.Length);
                CheckRange(zones[tmpIndex].modulatorIndex, modulatorSize, modulators.Length);
                zones[tmpIndex].generators = new Generator[generatorSize];
                zones[tmpIndex].modulators = new Modulator[modulatorSize];
                // Array.Copy copies references, so a zone's Generator objects are the same objects
                // as in the flat table.
                Array.Copy(generators, zones[tmpIndex].generatorIndex, zones[tmpIndex].generators, 0, generatorSize);
                Array.Copy(modulators, zones[tmpIndex].modulatorIndex, zones[tmpIndex].modulators, 0, modulatorSize);
            }
            // Same slicing for instrument zones over the instrument-level generator and modulator
            // tables.
            for (tmpIndex = 0; tmpIndex < izones.Length; tmpIndex++)
            {
                generatorSize = 0; modulatorSize = 0;
                if (tmpIndex == izones.Length-1)
                {
                    generatorSize = igenerators.Length - 1 - izones[tmpIndex].generatorIndex;
                    modulatorSize = imodulators.Length - 1 - izones[tmpIndex].modulatorIndex;
                }
                else
                {
                    generatorSize = izones[tmpIndex + 1].generatorIndex - izones[tmpIndex].generatorIndex;
                    modulatorSize = izones[tmpIndex + 1].modulatorIndex - izones[tmpIndex].modulatorIndex;
                }
                CheckRange(izones[tmpIndex].generatorIndex, generatorSize, igenerators.Length);
                CheckRange(izones[tmpIndex].modulatorIndex, modulatorSize, imodulators.Length);
                izones[tmpIndex].generators = new Generator[generatorSize];
                izones[tmpIndex].modulators = new Modulator[modulatorSize];
                Array.Copy(igenerators, izones[tmpIndex].generatorIndex, izones[tmpIndex].generators, 0, generatorSize);
                Array.Copy(imodulators, izones[tmpIndex].modulatorIndex, izones[tmpIndex].modulators, 0, modulatorSize);
            }
            // Links each instrument zone to the sample header named by its SampleID generator; if
            // a zone has several, the last one wins.
            for (tmpIndex = 0; tmpIndex < izones.Length; tmpIndex++)
                foreach (Generator g in izones[tmpIndex].generators)
                    if (g.generatorType == GeneratorType.SampleID)
                    {
                        CheckRange(g.value, 1, sampleData == null ? 0 : sampleData.Length);
                        izones[tmpIndex].sampleData = sampleData[g.value];
                    }

            int tmp, tmp2;
            // A preset's zones run from its start index to the next preset's. The last preset
            // stops before the terminal bag, so starts 0, 3 and 4 over 6 zones give counts 3, 1
            // and 1.
            for (tmp = 0; tmp < presets.Length; tmp++)
            {
                tmpIndex = 0;
                if (tmp == presets.Length - 1)
                    tmpIndex = zones.Length - 1 - presets[tmp].startPresetZoneIndex;
                else
                    tmpIndex = presets[tmp + 1].startPresetZoneIndex - presets[tmp].startPresetZoneIndex;
                CheckRange(presets[tmp].startPresetZoneIndex, tmpIndex, zones.Length);
                presets[tmp].zones = new Zone[tmpIndex];
                Array.Copy(zones, presets[tmp].startPresetZoneIndex, presets[tmp].zones,0, tmpIndex);
            }
            
            // Same for instruments over izones, using zoneIndex.
            for (tmp = 0; tmp < instruments.Length; tmp++)
            {
                tmpIndex = 0;
                if (tmp == instruments.Length - 1)
                    tmpIndex = izones.Length - 1 - instruments[tmp].zoneIndex;
                else
                    tmpIndex = instruments[tmp + 1].zoneIndex - instruments[tmp].zoneIndex;
                CheckRange(instruments[tmp].zoneIndex, tmpIndex, izones.Length);
                instruments[tmp].zones = new Zone[tmpIndex];
                Array.Copy(izones, instruments[tmp].zoneIndex, instruments[tmp].zones, 0, tmpIndex);
            }
            
            List<int> instrumentIndexes;
            // Collects, in zone order, every instrument named by an Instrument generator in the
            // preset; duplicates stay and each index is range-checked.
            for (tmp = 0; tmp < presets.Length; tmp++)
            {
                instrumentIndexes = new List<int>();
                foreach (Zone z in presets[tmp].zones)
                    foreach (Generator g in z.generators)
                        if (g.generatorType == GeneratorType.Instrument)
                            instrumentIndexes.Add(g.value);
                var tmpInstruments = new Instrument[instrumentIndexes.Count];
                for (tmp2 = 0; tmp2 < instrumentIndexes.Count; tmp2++)
                {
                    CheckRange(instrumentIndexes[tmp2], 1, instruments.Length);
                    tmpInstruments[tmp2] = instruments[instrumentIndexes[tmp2]];
                }
                presets[tmp].instruments = tmpInstruments;
            }
        }
    }
    /// <summary>
    /// A bag record. generatorIndex and modulatorIndex only give start positions, and the arrays
    /// are filled by Data.LinkClasses.
    /// </summary>
    public class Zone
    {
        internal UInt16 generatorIndex;
        internal UInt16 modulatorIndex;
        public Generator[] generators;
        public Modulator[] modulators;
        public SampleData sampleData;
        public Zone(BinaryReader br)
        {
            generatorIndex = br.ReadUInt16();
            modulatorIndex = br.ReadUInt16();
        }
        public int GetOriginalNote()
        {
            // 60 is used when there is neither a root key override nor a linked sample.
            int note = 60;
            int coarseTune = 0;
            bool rootKeyOverridden = false;
            for (int c = 0; c < generators.Length; c++)
            {
                if (generators[c].generatorType == GeneratorType.OverridingRootKey)
                {
                    note = generators[c].LowByte;
                    rootKeyOverridden = true;
                }
                if (generators[c].generatorType == GeneratorType.CoarseTune)
                    coarseTune += (Int16)generators[c].value;
                
            }
            // The root key is the override, else the sample's own pitch; coarse tune is signed
            // semitones that raise the pitch, so it lowers the note that plays at the root.
            if (rootKeyOverridden == false && sampleData != null)
                note = sampleData.originalPitch;
            // Root 60 with coarse tune 2 returns 58; coarse tune -1 returns 61.
            return note - coarseTune;
        }
        /// <summary>
        /// Returns the first fine-tune value in signed cents.
        /// </summary>
        public Int16 GetFineTune()
        {
            for (int c = 0; c < generators.Length; c++)
            {
                if (generators[c].generatorType == GeneratorType.FineTune)
                    return (Int16)generators[c].value;
            }
            return 0;
        }
        /// <summary>
        /// Leaves both arguments untouched when the zone has no KeyRange generator, so callers must
        /// preset them; the low byte is the minimum, the high byte the maximum, and the last
        /// KeyRange found wins.
        /// </summary>
        public void GetKeyRange(ref byte minNote, ref byte maxNote)
        {
            for (int c = 0; c < generators.Length; c++)
            {
                if (generators[c].generatorType == GeneratorType.KeyRange)
                {
                    minNote = generators[c].LowByte;
                    maxNote = generators[c].HighByte;
                }
            }
        }
    }
    /// <summary>
    /// The amount is stored unsigned; callers reinterpret it as signed or split it into bytes as
    /// the generator type requires.
    /// </summary>
    public class Generator
    {
        public GeneratorType generatorType;
        public UInt16 value;

        public Generator(BinaryReader br)
        {
            generatorType=(GeneratorType)br.ReadUInt16();
            value = br.ReadUInt16();
        }
        public byte LowByte
        {
            get { return (byte)(value&255); }
            // Clears the low byte with 0xFF00 and adds the new one; 0x3C10 set to 0x7F becomes
            // 0x3C7F.
            set { this.value &= 65280; this.value += value; }
        }
        public byte HighByte
        {
            get { return (byte)((value & 65280)>>8); }
            // Keeps the low byte and puts the new byte on top; 0x3C10 set to 0x01 becomes 0x0110.
            set { this.value &= 255; this.value += (UInt16)(value << 8); }
        }
    }
    /// <summary>
    /// A 38-byte phdr record. Only the name and the zone start are kept, and Data.LinkClasses fills
    /// zones and instruments.
    /// </summary>
    public class Preset
    {
        public string name;
        /// <summary>
        /// Index of the preset's first zone in the pbag list; checked by CheckRange during linking.
        /// </summary>
        internal Int16 startPresetZoneIndex;
        public Zone[] zones;
        public Instrument[] instruments;

        public Preset(BinaryReader br)
        {
            // The 20-byte name is cut at the first NUL padding byte.
            string name = Encoding.ASCII.GetString(br.ReadBytes(20));
            if (name.IndexOf('\0') >= 0) name = name.Substring(0, name.IndexOf('\0'));
            this.name = name;
            // Preset number and bank are not kept.
            br.ReadBytes(4);
            startPresetZoneIndex = br.ReadInt16();
            // Library, genre and morphology are not kept.
            br.ReadBytes(12);
        }
    }
    /// <summary>
    /// A 22-byte inst record; zones stay null until Data.LinkClasses slices izones.
    /// </summary>
    public class Instrument
    {
        public string name;
        internal Int16 zoneIndex;
        public Zone[] zones;

        public Instrument(BinaryReader br)
        {
            string name = Encoding.ASCII.GetString(br.ReadBytes(20));
            if (name.IndexOf('\0') >= 0) name=name.Substring(0, name.IndexOf('\0'));
            this.name = name;

            zoneIndex = br.ReadInt16();
        }
    }
    /// <summary>
    /// Ten bytes as five 16-bit fields, read in file order; the fields are private.
    /// </summary>
    public class Modulator
    {
        ControllerSource sourceModulationData;
        GeneratorType destinationGenerator;
        Int16 amount;
        ControllerSource sourceModulationAmount;
        Transform sourceTransform;

        public Modulator(BinaryReader br)
        {
            sourceModulationData = (ControllerSource)br.ReadUInt16();
            destinationGenerator = (GeneratorType)br.ReadUInt16();
            amount = br.ReadInt16();
            sourceModulationAmount = (ControllerSource)br.ReadUInt16();
            sourceTransform = (Transform)br.ReadUInt16();
        }
    }
    /// <summary>
    /// A 46-byte shdr record. The name keeps all 20 bytes, NUL padding included, unlike preset and
    /// instrument names.
    /// </summary>
    public class SampleData
    {
        public string name;
        public UInt32 start;
        public UInt32 end;
        public UInt32 startLoop;
        public UInt32 endLoop;
        public UInt32 sampleRate;
        public byte originalPitch;
        public Byte pitchCorrection;
        public UInt16 sampleLink;
        public UInt16 sampleType;

        public SampleData(BinaryReader br)
        {
            name = Encoding.ASCII.GetString(br.ReadBytes(20));
            start = br.ReadUInt32();
            end = br.ReadUInt32();
            startLoop = br.ReadUInt32();
            endLoop = br.ReadUInt32();
            sampleRate = br.ReadUInt32();
            // originalPitch is the root key Zone.GetOriginalNote uses when no override generator
            // is present.
            originalPitch = br.ReadByte();
            pitchCorrection = br.ReadByte();
            sampleLink = br.ReadUInt16();
            sampleType = br.ReadUInt16();
        }
    }
}
