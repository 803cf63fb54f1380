// Written for this build: the network object plug-in's own IOperand4 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOperand4 : IOperand3
    {
        bool IsInstance { get; set; }
    }
}
