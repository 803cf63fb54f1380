// Missing vendor code (namespace CodeBase.Expressions), written for this build with only the members that its callers
// (013's interface, 213's origin-variable verifier) use; not the vendor's own file. Compiled into 013_CodeBase.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.Expressions
{
    /// <summary>What an expression names in memory: its location, type and size in bytes (location null when unknown).</summary>
    public class ExpressionResume
    {
        public ExpressionResume(string expressionText, IDataLocation dataLocation, ICompiledType type, int size)
        {
            ExpressionText = expressionText;
            DataLocation = dataLocation;
            Type = type;
            Size = size;
        }

        public string ExpressionText { get; }

        public IDataLocation DataLocation { get; }

        public ICompiledType Type { get; }

        public int Size { get; }
    }
}
