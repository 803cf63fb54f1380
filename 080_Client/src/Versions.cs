/// <summary>
/// Release version strings kept as constants, with Current pointing at V371, the highest one
/// listed.
/// </summary>
internal static class Versions
{
    public const string V360 = "3.60.300.00";

    public const string V361 = "3.61.300.00";

    public const string V362 = "3.62.300.00";

    public const string V363 = "3.63.300.00";

    public const string V370 = "3.70.300.00";

    public const string V371 = "3.71.300.00";

    public const string Current = V371;
}
