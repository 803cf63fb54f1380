// Written for this build: the network object plug-in's own IOperand2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOperand2 : IOperand
    {
        bool Boolean { get; set; }
    }
}
