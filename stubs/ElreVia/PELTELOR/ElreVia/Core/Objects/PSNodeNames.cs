// Stand-in of the host (IDE core) type PSNodeNames: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Members of IPSNode as the parts call them, through its own members.</summary>
    public static class PSNodeNames
    {
        /// <summary>The node's own name (not qualified).</summary>
        public static string GetName(this IPSNode node)
        {
            return node.GetName(false);
        }

        /// <summary>The node's name with the names of its parents before it, dot-separated ("Device.Application.PLC_PRG").</summary>
        public static string GetFullName(this IPSNode node)
        {
            string stName = node.GetName(false);
            for (IPSNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                stName = parent.GetName(false) + "." + stName;
            return stName;
        }
    }
}
