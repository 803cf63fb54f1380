// Written for this build: the network object plug-in's own INetwork2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INetwork2 : INetwork
    {
        INWLImplementationObject ImplObj { get; set; }
    }
}
