// Written for this build: the network object plug-in's own IOperand3 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOperand3 : IOperand2
    {
        void Accept(INWLItemVisitor visitor);
    }
}
