// Written for this build: the network object plug-in's own IBoxTree2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTree2 : IBoxTree
    {
    }
}
