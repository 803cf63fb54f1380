// Written for this build: the network object plug-in's own IILStatement (not shipped), with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IILStatement : INWLItem
    {
        IOperand Operand { get; set; }
        string Operator { get; set; }
        string PostFix { get; set; }
        string PreFix { get; set; }
    }
}
