// Stand-in of the host (IDE core) type ISymbolConfigVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A variable of a signature in the symbol configuration: its name and type.</summary>
    public interface ISymbolConfigVariable
    {
        string Name { get; }

        string Type { get; }
    }
}
