// Written for this build: the network object plug-in's own IBoxTreeMux (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeMux : IBoxTree
    {
        IBoxTreeBox Merger { get; }
    }
}
