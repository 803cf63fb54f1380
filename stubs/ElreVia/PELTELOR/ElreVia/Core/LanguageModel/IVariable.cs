// Stand-in of the host (IDE core) type IVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A declared variable of a signature.</summary>
    public interface IVariable
    {
        /// <summary>The name as declared (original case).</summary>
        string OrgName { get; }

        bool GetFlag(VarFlag flag);

        /// <summary>Whether the variable has the flag (as GetFlag; kept for callers of that name).</summary>
        bool HasFlag(VarFlag flag);

        string Name { get; }

        IType Type { get; }

        /// <summary>The type as declared (before any resolution of aliases).</summary>
        IType OriginalType { get; }

        string Comment { get; }

        /// <summary>The initial value, null when none is declared.</summary>
        IExpression Initial { get; }

        /// <summary>The address (AT ...), null when none is declared.</summary>
        IDirectVariable Address { get; }

        bool HasAttribute(string stAttribute);

        string GetAttributeValue(string stAttribute);

        /// <summary>Its type as the compiler resolved it.</summary>
        ICompiledType CompiledType { get; }

        /// <summary>Where its data lies (area and offset; for a parameter, relative to its POU's frame).</summary>
        IDataLocation DataLocation { get; }

        /// <summary>Where the variable is declared; null when that is not known.</summary>
        ISourcePosition SourcePosition { get; }
    }
}
