// Written for this build: the network object plug-in's own IOutputItemList (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOutputItemList
    {
        void AppendOutputItem(IOperand iop);
        void InsertOutputItem(int i, IOperand iop);
        IOperand[] List { get;}

        void RemoveOutputItem(int i);
    }
}
