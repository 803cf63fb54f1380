// Written for this build: the network object plug-in's own SnippetParams (not shipped), with the members its callers name.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Options of the structured snippet providers (none is named by the callers but Empty).</summary>
    [Flags]
    public enum SnippetParams
    {
        Empty = 0
    }
}
