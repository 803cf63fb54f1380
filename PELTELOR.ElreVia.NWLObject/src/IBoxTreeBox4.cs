// Written for this build: the network object plug-in's own IBoxTreeBox4 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox4 : IBoxTreeBox3
    {
        bool Ordinary { get; set; }
    }
}
