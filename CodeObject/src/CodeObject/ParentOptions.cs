// Missing vendor code (CodeObject), written for this build with only the members that its callers (013's node walks)
// use; not the vendor's own library.
using System;

namespace CodeObject
{
    /// <summary>How a walk over a node's ancestors or descendants treats its start node and the host device.</summary>
    [Flags]
    public enum ParentOptions
    {
        None = 0,
        /// <summary>The start node is part of the result.</summary>
        IncludeStartNode = 1,
        /// <summary>The walk stops at the host (PLC) device.</summary>
        UntilHostDevice = 2,
    }
}
