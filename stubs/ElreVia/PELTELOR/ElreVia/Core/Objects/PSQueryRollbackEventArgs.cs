// Stand-in of the host (IDE core) type PSQueryRollbackEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A transaction of the project structure is about to be rolled back; a handler may veto it.</summary>
    public class PSQueryRollbackEventArgs : EventArgs
    {
        public PSQueryRollbackEventArgs(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public int ProjectHandle { get; }

        /// <summary>Set by a handler that does not want the transaction rolled back.</summary>
        public bool Veto { get; set; }
    }
}
