// Stand-in of the host (IDE core) type Operators: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The operators a scanner returns for its operator tokens (<see cref="IScanner.GetOperator"/>), by name.</summary>
    public static class Operators
    {
        public const Operator ScopeResolution = Operator.ScopeResolution;

        public const Operator Comma = Operator.Comma;
    }
}
