// Stand-in of the host (IDE core) type IDeclarationInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An identifier of a text that its scope does not know, with the declaration the text suggests.</summary>
    public interface IDeclarationInfo
    {
        string Name { get; }

        /// <summary>The kind of variable the text suggests (local unless the scope is a global variable list).</summary>
        VarFlag VarFlag { get; }

        /// <summary>The type its use suggests (assigned from or to a typed operand); null when none.</summary>
        ICompiledType DerivedType { get; }

        /// <summary>The object whose declaration it belongs in.</summary>
        Guid ObjectGuid { get; }
    }
}
