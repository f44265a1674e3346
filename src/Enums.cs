namespace M_lizer
{
	/// <summary>
	/// SF2 generator operators, numbered as in the specification.
	/// </summary>
	public enum GeneratorType
	{
		Instrument = 41,
		KeyRange = 43,
		CoarseTune = 51,
		FineTune = 52,
		SampleID = 53,
		OverridingRootKey = 58,
	}

	/// <summary>
	/// A modulator's source word; nothing reads it yet.
	/// </summary>
	public enum ControllerSource
	{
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
