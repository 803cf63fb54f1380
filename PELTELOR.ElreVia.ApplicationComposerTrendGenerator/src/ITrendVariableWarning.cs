// Written for this build: 005's own contract, a warning of a trend variable (its Warning : MAX | MIN section) (not shipped), with the members its code calls.
namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>A warning area of a trend variable: its limit and color.</summary>
    public interface ITrendVariableWarning
    {
        float Limit { get; }

        int Color { get; }
    }
}
