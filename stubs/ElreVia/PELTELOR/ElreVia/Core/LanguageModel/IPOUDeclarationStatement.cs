// Stand-in of the host (IDE core) type IPOUDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The header of a POU (kind and name, and the POU it extends).</summary>
    public interface IPOUDeclarationStatement : IStatement
    {
        List<IExpression> ExtendsList { get; set; }

        /// <summary>The variable lists of the declaration, in order.</summary>
        List<IVariableDeclarationListStatement> DeclarationLists { get; }
    }
}
