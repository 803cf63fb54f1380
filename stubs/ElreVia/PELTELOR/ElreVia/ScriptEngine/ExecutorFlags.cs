// Stand-in of the host (IDE core) type ExecutorFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>How a script executor is set up (no part names a flag; the engine's default is used).</summary>
    [Flags]
    public enum ExecutorFlags
    {
        None = 0
    }
}
