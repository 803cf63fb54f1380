// Stand-in of the host (IDE core) type UndoEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The action an undo manager performed, undid or redid, and what that returned.</summary>
    public class UndoEventArgs : EventArgs
    {
        public UndoEventArgs(IUndoableAction action, object result)
        {
            Action = action;
            Result = result;
        }

        public IUndoableAction Action { get; }

        public object Result { get; }
    }
}
