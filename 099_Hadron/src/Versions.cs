/// <summary>
/// This file has only a version definition and is updated every Release build
/// </summary>
internal static class Versions {
    /// <summary>
    /// Each release string has four dotted parts. Only the first two parts change between these
    /// entries; the third part stays at 300 throughout.
    /// </summary>
    public const string V360 = "3.60.300.00";
    public const string V361 = "3.61.300.00";
    public const string V362 = "3.62.300.00";
    public const string V363 = "3.63.300.00";
    public const string V370 = "3.70.300.00";
    public const string V371 = "3.71.300.00";

    /// <summary>
    /// Must name the newest entry above. Adding a release means adding its constant and then moving
    /// Current to it.
    /// </summary>
    public const string Current = V371;
}
