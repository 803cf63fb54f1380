// Written for this build: 005's own type, the kinds of warnings of a trend variable (not shipped), with the members its code calls.
namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>A warning above a limit (MAX) or below it (MIN).</summary>
    public enum EWarningType
    {
        Maximum,
        Minimum,
    }
}
