// Part 185's own code that was not shipped, written for this build: the other half of ProjectDiffView (its callers, the
// diff view and the tree diff view, ask it which object pair to show).
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public partial class ProjectDiffView
    {
        /// <summary>
        /// The object pair of the one selected row (Guid.Empty for the side without the object), the two projects and
        /// the row's accept state; false when not exactly one row is selected.
        /// </summary>
        internal bool GetForwardToObjectTarget(out int nLeftProjectHandle, out Guid leftObjectGuid, out int nRightProjectHandle, out Guid rightObjectGuid, out AcceptState acceptState)
        {
            ProjectDiffViewNode node = SingleSelectedNode;
            nLeftProjectHandle = _model.LeftProject.ProjectHandle;
            nRightProjectHandle = _model.RightProject.ProjectHandle;
            leftObjectGuid = node != null ? node.LeftObjectGuid : Guid.Empty;
            rightObjectGuid = node != null ? node.RightObjectGuid : Guid.Empty;
            acceptState = node != null ? node.AcceptState : AcceptState.None;
            return node != null && (leftObjectGuid != Guid.Empty || rightObjectGuid != Guid.Empty);
        }
    }
}
