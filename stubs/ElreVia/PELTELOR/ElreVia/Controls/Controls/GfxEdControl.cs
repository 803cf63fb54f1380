// Stand-in of the host (IDE core) type GfxEdControl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The graphic control of a network (ladder/FBD) editor: a graphic control whose child controls are its snippets.</summary>
    public class GfxEdControl : GfxControl
    {
    }
}
