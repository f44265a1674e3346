/*
 * Scales every sample of every buffer in place by amount/127: 127 keeps the level, 0 silences it.
 */
using Jacobi.Vst.Core;

namespace M_lizer
{
    public class AmplitudeModifier
    {

        public static void Modify(VstAudioBuffer[] buffers, byte amount)
        {
            for (int i = 0; i < buffers.Length; i++)
            {
                for (int j = 0; j < buffers[i].SampleCount; j++)
                    buffers[i][j] *= amount / 127f;
            }
        }
    }
}
