// Written for this build: the network object plug-in's own IBoxTreeBox8 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox8 : IBoxTreeBox7
    {
        bool ProvidesSTSnippet { get; set; }
    }
}
