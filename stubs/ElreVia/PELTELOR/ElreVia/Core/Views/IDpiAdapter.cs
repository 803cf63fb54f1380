// Stand-in of the host (IDE core) type IDpiAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The host's adapter of screen resolution; the parts only ask for it (optional), none calls a member.</summary>
    public interface IDpiAdapter
    {
        /// <summary>Scales the control (and its children) to the screen's resolution.</summary>
        void AdaptControl(System.Windows.Forms.Control control);
    }
}
