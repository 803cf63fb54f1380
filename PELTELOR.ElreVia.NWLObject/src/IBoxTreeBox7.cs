// Written for this build: the network object plug-in's own IBoxTreeBox7 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox7 : IBoxTreeBox6
    {
        int? MainOutputIndex { get; }
        ISTSnippet STSnippet { get; set; }
    }
}
