// Stand-in of the host (IDE core) type ICompileInfo2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The compile information of the composer, second version: types and literals.</summary>
    public interface ICompileInfo2 : ICompileInfo
    {
        /// <summary>Whether the type is an elementary type (BOOL, INT, REAL, STRING, TIME, ...).</summary>
        bool IsPrimitiveType(string stType);
        /// <summary>Whether the type is an enumeration seen from the declaration.</summary>
        bool IsEnumType(IDecl scope, string stType);
        /// <summary>The constants of the enumeration seen from the declaration.</summary>
        IEnumerable<string> EnumConstants(IDecl scope, string stType);
        /// <summary>Whether the text is a literal of the type (seen from the declaration).</summary>
        bool IsValidLiteral(IDecl scope, string stLiteral, string stType);
    }
}
