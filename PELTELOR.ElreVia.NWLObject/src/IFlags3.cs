// Written for this build: the network object plug-in's own IFlags3 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IFlags3 : IFlags2
    {
        bool Extensible { get; set; }
    }
}
