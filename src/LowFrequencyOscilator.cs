/*
 * Produces a triangle wave one sample per Generate call, scaled to 0..0.1, with counter carrying
 * the phase between calls and changeFrequency setting the period in samples.
 */
using System;

namespace M_lizer
{
    public class LowFrequencyOscilator
    {
        private uint samplesPerWave;
        private uint samplesPerSecond;
        private int counter;

        public LowFrequencyOscilator(uint sampleRate)
        {
            samplesPerSecond = sampleRate;
            samplesPerWave = 1;
        }

        public void changeFrequency(float frequency)
        {
            if (frequency == 0)
            {
                samplesPerWave = 1;
                return;
            }
            // Example: 2 Hz at 44100 Hz gives 22050 samples per cycle; zero frequency falls back
            // to 1 instead of dividing by zero.
            samplesPerWave = (uint)((1.0f / frequency) * samplesPerSecond);
        }

        public float Generate()
        {
            if (counter > samplesPerWave)
            {
                counter = 0;
            }

            // triangle
            float returnValue = 1.0f - Math.Abs((2 * counter / (float)samplesPerWave) - 1.0f);
            counter++;
            return returnValue * 0.1f;
        }
    }
}
