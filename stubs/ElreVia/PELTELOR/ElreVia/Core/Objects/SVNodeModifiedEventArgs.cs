// Stand-in of the host (IDE core) type SVNodeModifiedEventArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The node of a structured view that was modified.</summary>
    public class SVNodeModifiedEventArgs : SVNodeEventArgs
    {
        public SVNodeModifiedEventArgs(ISVNode node)
            : base(node)
        {
        }
    }
}
