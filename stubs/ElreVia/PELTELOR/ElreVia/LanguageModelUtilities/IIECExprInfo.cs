// Stand-in of the host's IEC expression facts (PELTELOR.ElreVia.LanguageModelUtilities): the members its callers use.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IIECExprInfo
    {
        /// <summary>The variable the expression names.</summary>
        IVariable Var { get; }

        /// <summary>The type of the expression.</summary>
        IType Type { get; }

        /// <summary>Whether the expression names a property (accessor call) rather than a variable.</summary>
        bool IsProperty { get; }
    }
}
