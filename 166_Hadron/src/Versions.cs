using Hadron.Bindings;

/// <summary>
/// Special: Holds the version strings for the whole connection bindings
/// Since in CDS and NDB there is no such file one can copy we
/// need something other.
/// </summary>
static class Versions
{
	/// <summary>
	/// Each version follows the "major.minor.300.00" pattern.
	/// </summary>
	public const string V360 = "3.60.300.00";
	public const string V361 = "3.61.300.00";
	public const string V362 = "3.62.300.00";
	public const string V363 = "3.63.300.00";
	public const string V370 = "3.70.300.00";
	public const string V371 = "3.71.300.00";

	/// <summary>
	/// Current must point at the newest entry, so it has to move whenever a version is added.
	/// </summary>
	public const string Current = V371;
}
