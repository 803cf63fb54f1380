// Stand-in of the host (IDE core) type IPrintableObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>Something the print engine prints: it makes the painter of its pages.</summary>
    public interface IPrintableObject
    {
        IPrintPainter CreatePrintPainter(bool bSelectionOnly);

        string Caption { get; }

        bool AllowSelection();
    }
}
