// Written for this build: the network object plug-in's own IBoxTree (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTree : INWLItem
    {
        IFlags Flags { get; }
        bool IsOperand();
        void SetInputTree(int iIndex, IBoxTree ibtTree);
        void Visit(IBoxTreeVisitor ibtv);
    }
}
