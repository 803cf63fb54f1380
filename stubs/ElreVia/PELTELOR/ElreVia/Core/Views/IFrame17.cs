// Stand-in of the host (IDE core) type IFrame17: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Newer face of the frame (its views are extension members, see FrameViews).</summary>
    public interface IFrame17 : IFrame4
    {
        /// <summary>Raised when another view becomes the active one.</summary>
        event System.EventHandler ActiveViewChanged;
    }
}
