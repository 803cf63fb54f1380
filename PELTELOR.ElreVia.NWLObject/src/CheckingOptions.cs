// Written for this build: the network object plug-in's own CheckingOptions (not shipped), with the members its callers name.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Options of a network checker.</summary>
    [Flags]
    public enum CheckingOptions
    {
        None = 0,
        /// <summary>Items without an id (-1) are not reported.</summary>
        IgnoreFreeIDs = 1
    }
}
