// Written for this build: the network object plug-in's own IBoxTreeTerminator (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeTerminator : IBoxTree
    {
        IBoxTree Input { get; }
    }
}
