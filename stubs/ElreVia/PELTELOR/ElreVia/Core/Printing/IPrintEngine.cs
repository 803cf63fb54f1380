// Stand-in of the host (IDE core) type IPrintEngine: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The print engine (its implementation is part 183's PrintEngine).</summary>
    public interface IPrintEngine
    {
        void Print(IPrintableObject printableObject);
    }
}
