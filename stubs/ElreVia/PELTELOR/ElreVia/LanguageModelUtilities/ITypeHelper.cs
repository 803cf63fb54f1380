// Stand-in of the host's type helper interface (PELTELOR.ElreVia.LanguageModelUtilities): the members its callers use.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ITypeHelper
    {
        /// <summary>What an IEC expression names in the scope of the POU or variable list; null when it names nothing.</summary>
        IIECExprInfo GetIECExprInfo(string stExpr, Guid guidPouOrGlVarObj);
    }
}
