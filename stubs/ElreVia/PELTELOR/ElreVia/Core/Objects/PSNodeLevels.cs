// Stand-in of the host (IDE core) type PSNodeLevels: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The depth of a node in the project structure, a member of IPSNode as the parts call it (through its own members).</summary>
    public static class PSNodeLevels
    {
        /// <summary>How many parents the node has: 0 for a top-level node.</summary>
        public static int GetLevel(this IPSNode node)
        {
            int nLevel = 0;
            for (IPSNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                nLevel++;
            return nLevel;
        }
    }
}
