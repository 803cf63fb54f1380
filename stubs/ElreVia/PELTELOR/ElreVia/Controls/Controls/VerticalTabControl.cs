// Stand-in of the host (IDE core) type VerticalTabControl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A tab control with its tabs down the side (the stand-in draws them as a plain tab control; 218 uses it as one).</summary>
    public class VerticalTabControl : System.Windows.Forms.TabControl
    {
    }
}
