// Written for this build: the network object plug-in's own INetwork3 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INetwork3 : INetwork2
    {
    }
}
