// Stands in for VST.NET's VstAudioBuffer: one channel of audio samples for a block.
namespace Jacobi.Vst.Core
{
    public class VstAudioBuffer
    {
        private readonly float[] samples;

        public VstAudioBuffer(int sampleCount)
        {
            samples = new float[sampleCount];
        }

        public int SampleCount
        {
            get { return samples.Length; }
        }

        public float this[int index]
        {
            get { return samples[index]; }
            set { samples[index] = value; }
        }
    }
}
