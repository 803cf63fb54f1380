// Written for this build: the network object plug-in's own DiffComparerParams (not shipped), with the members its callers name.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Options of the network item comparer.</summary>
    [Flags]
    public enum DiffComparerParams
    {
        None = 0,
        IgnoreDependencies = 1
    }
}
