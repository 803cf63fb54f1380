// Written for this build: the network object plug-in's own IOperand (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IOperand : INWLItem
    {
        string Address { get; set; }
        string Comment { get; set; }
        IFlags Flags { get; }
        string OperandExpr { get; set; }
        string SymbolComment { get; set; }
        string Type { get; set; }

        object Clone();
    }
}
