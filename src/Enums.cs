namespace M_lizer
{
	public enum MidiEventType
	{
		NoteOn,
		NoteOff,
		AfterTouch,
		ControlChange,
		ProgramChange,
		ChannelPresure,
		PitchWheel,
	}

	/// <summary>
	/// Selects the sample reader used by PitchShifter.ShiftAndCopy. Each step reads more
	/// neighbouring samples per output value.
	/// </summary>
	public enum InterpolationType
	{
		None,
		Linear,
		Quadratic,
		Cubic,
	}

	public enum Transform
	{
		Linear
	}

	public enum SourceType
	{
		Linear,
		Concave,
		Convex,
		Switch
	}
}
