/*
 * Holds assignments with parent tracking and write checks inherited from AbstractCheckedList. It
 * stores Assignment, exposes IAssignment, and dispatches to the visitor's list overload.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{d06345c6-fd7e-44b0-9019-3788ab5544f6}")]
    [StorageVersion("0.0.9.1")]

    public class AssignmentList : AbstractCheckedList<IAssignment, Assignment>, IAssignmentList
    {
        public override void Accept(ITestTableElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
