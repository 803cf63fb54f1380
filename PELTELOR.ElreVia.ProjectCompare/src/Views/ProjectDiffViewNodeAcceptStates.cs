// Part 185's own code that was not shipped, written for this build: reading the accept state of an object pair in the
// project diff tree (the model asks its root nodes, as it does to set one).
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal static class ProjectDiffViewNodeAcceptStates
    {
        /// <summary>The accept state of the row of the object pair in the node's subtree; false when no row has the pair.</summary>
        internal static bool GetAcceptState(this ProjectDiffViewNode node, Guid leftObjectGuid, Guid rightObjectGuid, out AcceptState acceptState)
        {
            if (node.LeftObjectGuid == leftObjectGuid && node.RightObjectGuid == rightObjectGuid)
            {
                acceptState = node.AcceptState;
                return true;
            }
            for (int i = 0; i < node.ChildCount; i++)
            {
                if (((ProjectDiffViewNode)node.GetChild(i)).GetAcceptState(leftObjectGuid, rightObjectGuid, out acceptState))
                    return true;
            }
            acceptState = AcceptState.None;
            return false;
        }
    }
}
