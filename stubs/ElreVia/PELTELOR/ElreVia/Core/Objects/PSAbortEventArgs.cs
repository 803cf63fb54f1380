// Stand-in of the host (IDE core) type PSAbortEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A transaction of the project structure was aborted.</summary>
    public class PSAbortEventArgs : EventArgs
    {
    }
}
