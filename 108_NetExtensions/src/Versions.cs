/// <summary>
/// Version using SemVer.
/// </summary>
internal static class Versions
{
    /// <summary>
    /// Version for 3.60
    /// </summary>
    public const string V360 = "3.60.300.00";

    /// <summary>
    /// Version for 3.61
    /// </summary>
    public const string V361 = "3.61.300.00";

	/// <summary>
	/// Version for 3.62
	/// </summary>
	public const string V362 = "3.62.300.00";

	/// <summary>
	/// Version for 3.63
	/// </summary>
	public const string V363 = "3.63.300.00";

	/// <summary>
	/// Version 3.70
	/// </summary>
	public const string V370 = "3.70.300.00";

	/// <summary>
	/// Version 3.71
	/// </summary>
	public const string V371 = "3.71.300.00";

	/// <summary>
	/// Current version of the framework.
	/// </summary>
	public const string Current = V371;
}
