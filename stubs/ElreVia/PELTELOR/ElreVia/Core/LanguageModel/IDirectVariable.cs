// Stand-in of the host (IDE core) type IDirectVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A direct address (e.g. %IX0.0) of a variable declared AT it; its text is its ToString.</summary>
    public interface IDirectVariable : IExpression
    {
        /// <summary>The area the address is in (I, Q or M).</summary>
        DirectVariableLocation Location { get; }

        /// <summary>The size of the addressed element (X, B, W, D, L).</summary>
        DirectVariableSize Size { get; }

        /// <summary>Whether the address is left open (%I*, %Q*).</summary>
        bool Incomplete { get; }

        /// <summary>The numbers of the address, e.g. 3 and 17 for %MD3.17.</summary>
        int[] Components { get; }
    }
}
