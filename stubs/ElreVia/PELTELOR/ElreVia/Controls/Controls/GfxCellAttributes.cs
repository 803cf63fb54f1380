// Stand-in of the host (IDE core) type GfxCellAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>How a cell of a graphic editor control is shown (the stand-in keeps none: cells paint themselves).</summary>
    public class GfxCellAttributes
    {
    }
}
