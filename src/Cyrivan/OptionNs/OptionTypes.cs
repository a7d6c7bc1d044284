namespace Cyrivan.OptionNs
{
	/// <summary>
	/// The kinds of OptionSlot.
	/// </summary>
	public enum DataType
	{
		Int,
		Float,
		String,
		Bool,
		IntVec2,
	}

	public enum Language
	{
		CHINESE,
		ENGLISH,
	}
}
