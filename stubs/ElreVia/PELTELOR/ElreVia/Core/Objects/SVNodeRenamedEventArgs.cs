// Stand-in of the host (IDE core) type SVNodeRenamedEventArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The node of a structured view that was renamed.</summary>
    public class SVNodeRenamedEventArgs : SVNodeEventArgs
    {
        public SVNodeRenamedEventArgs(ISVNode node)
            : base(node)
        {
        }
    }
}
