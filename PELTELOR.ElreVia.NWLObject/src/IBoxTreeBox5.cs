// Written for this build: the network object plug-in's own IBoxTreeBox5 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox5 : IBoxTreeBox4
    {
        bool? En { get; set; }
        bool? Eno { get; set; }
    }
}
