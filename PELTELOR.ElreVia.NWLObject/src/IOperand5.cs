// Written for this build: the network object plug-in's own IOperand5 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOperand5 : IOperand4
    {
        string TheAddress { get; set; }
        string TheSymbolComment { get; set; }
    }
}
