// Stand-in of the host (IDE core) type SVNodeMovedEventArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The node of a structured view that was moved.</summary>
    public class SVNodeMovedEventArgs : SVNodeEventArgs
    {
        public SVNodeMovedEventArgs(ISVNode node)
            : base(node)
        {
        }
    }
}
