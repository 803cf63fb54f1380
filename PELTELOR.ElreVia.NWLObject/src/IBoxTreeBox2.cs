// Written for this build: the network object plug-in's own IBoxTreeBox2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox2 : IBoxTreeBox
    {
        int MaxInputPinCount { get; }
    }
}
