// Stand-in of the host (IDE core) type ThemeProperties: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The colours a completion list is drawn with; the stand-in's list is not drawn, so it holds none.</summary>
    public class ThemeProperties
    {
    }
}
