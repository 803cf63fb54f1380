// Written for this build: the network object plug-in's own IBoxTreeOperand (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeOperand : IBoxTree
    {
        IOperand Operand { get; }
    }
}
