// Written for this build: the network object plug-in's own IBoxTreeDemux (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeDemux : IBoxTree
    {
        IBoxTree Input { get; }
        int VarId { get; set; }
    }
}
