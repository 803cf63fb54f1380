// Written for this build: the network object plug-in's own IBoxTreeBox3 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox3 : IBoxTreeBox2
    {
    }
}
