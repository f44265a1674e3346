/*
 * Mixes one zone of a playing note into every VST output channel by reading the channel's sample
 * data at a fractional position, then advancing that position by the zone's pitch step, the global
 * pitch-wheel offset and a value from the core's LFO. The public interpolation field picks the
 * reader, and each static reader falls back to a lower order near the buffer's end.
 */
using System;

namespace M_lizer
{
	public class PitchShifter
	{
		/// <summary>
		/// The midpoint of the 14-bit wheel range, so a centred wheel gives zero bend.
		/// </summary>
		const ushort pitchWheelCenterPosition = 8 * 1024;

		Core core;

		float globalPitch = 0;

		public InterpolationType intepolationType;

		public PitchShifter(Core core)
		{
			this.core = core;
		}

		// copy and shift positions in buffers
		public void ShiftAndCopy(int zoneIndex, Note note, Jacobi.Vst.Core.VstAudioBuffer[] buffers)
		{
			if (note == null)
			{
				return;
			}
			if (note.channel.instrument == null)
			{
				return;
			}

			var sampleData = note.channel.instrument.zones[zoneIndex].sampleData;

			// Positions are stored relative to sampleData.start, so this compares against the
			// sample's length.
			if (note.positionsInSamples[zoneIndex] >= sampleData.end - sampleData.start)
			{
				return;
			}

			// Each channel gets the same value for a frame, and the position advances once per
			// frame, after all channels.
			for (int i = 0; i < buffers[0].SampleCount; i++)
			{
				for (int j = 0; j < buffers.Length; j++)
				{
					var pos = note.positionsInSamples[zoneIndex] + sampleData.start;

					switch (intepolationType)
					{
						case InterpolationType.None:
							buffers[j][i] += NoneInterpolation(note.channel.data, pos);
							break;
						case InterpolationType.Linear:
							buffers[j][i] += LinearInterpolation(note.channel.data, pos);
							break;
						case InterpolationType.Quadratic:
							buffers[j][i] += QuadraticInterpolation(note.channel.data, pos);
							break;
						case InterpolationType.Cubic:
							buffers[j][i] += CubicInterpolation(note.channel.data, pos);
							break;
					}
				}
				note.positionsInSamples[zoneIndex] += note.pitchValues[zoneIndex] + globalPitch + core.lfo.Generate();
				// Past the loop end, playback jumps to the loop start and drops any fractional
				// overshoot.
				if (note.positionsInSamples[zoneIndex] > sampleData.endLoop - sampleData.start)
				{
					note.positionsInSamples[zoneIndex] = sampleData.startLoop - sampleData.start;
				}
			}
		}

		public void ChangeGlobalPitch(ushort pitch)
		{
			// At 8192 this gives 2^0 - 1 = 0; at 16383 it gives 2^(8191/14400) - 1, about 0.483,
			// added to each frame's step.
			globalPitch = (float)Math.Pow(2, (pitch - pitchWheelCenterPosition) / 1200f / 12f) - 1;
		}

		public static float NoneInterpolation(float[] buffer, float x)
		{
			return buffer[(int)Math.Truncate(x)];
		}

		public static float LinearInterpolation(float[] buffer, float x)
		{
			int x0 = (int)Math.Truncate(x);
			int x1 = (int)(Math.Truncate(x) + 1);

			// At or past the end, the last sample is returned.
			if (x0 >= buffer.Length || x1 >= buffer.Length)
			{
				return buffer[buffer.Length - 1];
			}

			// The divisor is always 1: at x = 2.25 with samples 0.4 and 0.8 this gives 0.5.
			return buffer[x0] + ((x - x0) * (buffer[x1] - buffer[x0])) / (x1 - x0);
		}

		public static float QuadraticInterpolation(float[] buffer, float x)
		{
			int x0 = (int)Math.Truncate(x);
			int x1 = (int)Math.Truncate(x) + 1;
			int x2 = (int)Math.Truncate(x) + 2;

			// When the third sample is beyond the buffer, linear interpolation is used instead.
			if (x2 >= buffer.Length)
			{
				return LinearInterpolation(buffer, x);
			}

			var c0 = buffer[x0];
			var c1 = (buffer[x1] - buffer[x0]) / (x1 - x0);
			// Newton divided differences over three neighbours, with divisors 1, 1 and 2.
			var c2 = (((buffer[x2] - buffer[x1]) / (x2 - x1)) - c1) / (x2 - x0);

			return c0 + c1 * (x - x0) + c2 * (x - x0) * (x - x1);
		}

		public static float CubicInterpolation(float[] buffer, float x)
		{
			int x0 = (int)Math.Truncate(x);
			int x1 = (int)Math.Truncate(x) + 1;
			int x2 = (int)Math.Truncate(x) + 2;
			int x3 = (int)Math.Truncate(x) + 3;

			// When the fourth sample is beyond the buffer, quadratic interpolation is used instead.
			if (x3 >= buffer.Length)
			{
				return QuadraticInterpolation(buffer, x);
			}

			var c0 = buffer[x0];
			var c1 = (buffer[x1] - buffer[x0]) / (x1 - x0);
			var c12 = ((buffer[x2] - buffer[x1]) / (x2 - x1) - (buffer[x1] - buffer[x0]) / (x1 - x0));
			var c2 = c12 / (x2 - x0);
			// The third-order difference, divided by 3 on the next line.
			var c13 = ((buffer[x3] - buffer[x2]) / (x3 - x2) - (buffer[x2] - buffer[x1]) / (x2 - x1)) / (x3 - x1) - c2;
			var c3 = c13 / (x3 - x0);

			return c0 + c1 * (x - x0) + c2 * (x - x0) * (x - x1) + c3 * (x - x0) * (x - x1) * (x - x2);
		}
	}
}
