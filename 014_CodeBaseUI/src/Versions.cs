/// <summary>
/// Versions.
/// </summary>
internal static class Versions
{
	/// <summary>
	/// First version in ELREVIA V3.6.
	/// </summary>
	public const string V360 = "3.60.300.00";

	/// <summary>
	/// First version in ELREVIA V3.6 SP1.
	/// </summary>
	public const string V361 = "3.61.300.00";

	/// <summary>
	/// First version in ELREVIA V3.6 SP2
	/// </summary>
	public const string V362 = "3.62.300.00";

	/// <summary>
	/// First version in ELREVIA V3.6 SP3 / ELREVIA V3.7
	/// </summary>
	public const string V363 = "3.63.300.00";

	/// <summary>
	/// First version in ELREVIA V3.7 SP0
	/// </summary>
	public const string V370 = "3.70.300.00";

	/// <summary>
	/// First version in ELREVIA V3.7 SP1
	/// </summary>
	public const string V371 = "3.71.300.00";

	/// <summary>
	/// Current version of ELREVIA V3.71.
	/// </summary>
	public const string Current = V371;
}
