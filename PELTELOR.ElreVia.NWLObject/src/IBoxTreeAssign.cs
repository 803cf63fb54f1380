// Written for this build: the network object plug-in's own IBoxTreeAssign (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeAssign : IBoxTree
    {
        IOutputItemList Outputs { get; }
        IBoxTree RValue { get; set; }
    }
}
