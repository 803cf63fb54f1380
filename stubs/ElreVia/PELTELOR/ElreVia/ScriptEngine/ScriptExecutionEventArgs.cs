// Stand-in of the host (IDE core) type ScriptExecutionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>One script run of an executor.</summary>
    public class ScriptExecutionEventArgs : EventArgs
    {
    }
}
