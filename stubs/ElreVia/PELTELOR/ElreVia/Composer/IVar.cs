// Stand-in of the host's application composer (an IDE core plug-in) type IVar: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A variable of a declaration as the composer sees it.</summary>
    public interface IVar
    {
        string Name { get; }

        /// <summary>Input, output, in-out or local.</summary>
        EVarKind Kind { get; }

        /// <summary>Its type as declared.</summary>
        IVarType Type { get; }

        /// <summary>Where it is declared (project and object).</summary>
        ISourcePos Pos { get; }
    }
}
