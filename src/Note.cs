/*
 * Holds one note's per-zone playback positions and pitch ratios for its channel's instrument.
 * Reload must run before Restart or Play, because it sizes both arrays to the instrument's zones.
 * Play passes each zone whose key range holds the note, together with this note, to the core's
 * pitch shifter, wraps the position into the loop, then applies pressure.
 */
using System;
using Jacobi.Vst.Core;

namespace M_lizer
{
    public class Note
    {
        public byte noteNumber;
        public bool ended;
        public byte presureAmount;
        private Core core;
        public Channel channel;
        public float[] positionsInSamples;
        public float[] pitchValues;

        public Note(byte number, Core core, Channel channel)
        {
            this.core = core;
            this.channel = channel;
            noteNumber = number;
            presureAmount = 127;
        }

        public void Reload()
        {
            if (channel.instrument == null)
            {
                return;
            }
            positionsInSamples = new float[channel.instrument.zones.Length];
            for (int i = 0; i < positionsInSamples.Length; i++)
            {
                positionsInSamples[i] = 0;
            }
            pitchValues = new float[channel.instrument.zones.Length];
            for (int i = 0; i < pitchValues.Length; i++)
            {
                // Ratio is 2^((semitones from the zone's original note + fine tune/100)/12); note
                // 72 on a zone rooted at 60 without fine tune gives 2.
                pitchValues[i] = (float)Math.Pow(2, (noteNumber - channel.instrument.zones[i].GetOriginalNote() + (channel.instrument.zones[i].GetFineTune() / 100f)) / 12);
            }
        }

        public void Restart()
        {
            ended = false;
            for (int i = 0; i < positionsInSamples.Length; i++)
            {
                positionsInSamples[i] = 0;
            }
        }


        public void Play(VstAudioBuffer[] buffers)
        {
            if (channel.instrument == null)
            {
                return ;
            }

            for (int i = 0; i < channel.instrument.zones.Length; i++)
            {
                SampleData sampleData = channel.instrument.zones[i].sampleData;
                if (sampleData == null)
                {
                    continue;
                }
                byte lowKey = 0;
                byte highKey = 127;
                // Defaults cover the full 0–127 range if the call leaves them unchanged.
                channel.instrument.zones[i].GetKeyRange(ref lowKey, ref highKey);
                if (noteNumber < lowKey ||
                    noteNumber > highKey)
                {
                    continue;
                }
                core.pitchShifter.ShiftAndCopy(i, this, buffers);
                // Past the loop end, measured from sample start, the position returns to loop
                // start; start 1000, startLoop 1500, endLoop 3000 sends 2001 back to 500.
                if (positionsInSamples[i] > sampleData.endLoop - sampleData.start)
                {
                    positionsInSamples[i] = sampleData.startLoop - sampleData.start;
                }
            }
            // Pressure scales the whole buffer once, after every matching zone is copied in.
            AmplitudeModifier.Modify(buffers, presureAmount);
            return;
        }

        public void Stop()
        {
            ended = true;
            ChangePresureAmount(127);
        }

        public void ChangePresureAmount(byte amount)
        {
            presureAmount = amount;
        }
    }
}
