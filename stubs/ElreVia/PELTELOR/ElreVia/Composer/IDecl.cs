// Stand-in of the host's application composer (an IDE core plug-in) type IDecl: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A declaration (POU, interface) as the composer sees it.</summary>
    public interface IDecl
    {
        string Name { get; }

        /// <summary>Where it is declared (project and object).</summary>
        ISourcePos Pos { get; }

        /// <summary>Its variables, in declaration order.</summary>
        System.Collections.Generic.IEnumerable<IVar> AllVariables { get; }

        System.Collections.Generic.IEnumerable<IVar> Inputs { get; }

        System.Collections.Generic.IEnumerable<IVar> Outputs { get; }

        System.Collections.Generic.IEnumerable<IVar> InOuts { get; }

        /// <summary>What the declaration declares (function block, interface, structure, ...).</summary>
        EDeclType DeclType { get; }

        /// <summary>The local variables (VAR ... END_VAR).</summary>
        System.Collections.Generic.IEnumerable<IVar> Locals { get; }
    }
}
