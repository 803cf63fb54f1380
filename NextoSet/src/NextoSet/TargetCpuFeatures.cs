// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System;

namespace NextoSet
{
    /// <summary>Features a processor offers with a controller (bit flags, one bit a feature).</summary>
    [Flags]
    public enum TargetCpuFeatures
    {
        /// <summary>No features asked for: no processor fits.</summary>
        NotAssigned = 0,

        /// <summary>The features are not known: every processor of the controller fits.</summary>
        Unknown = ~0
    }
}
