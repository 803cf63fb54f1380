// Stand-in of the host (IDE core) type IUndoManager2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An undo manager that tells what it does.</summary>
    public interface IUndoManager2 : IUndoManager
    {
        event UndoEventHandler ActionPerformed;

        event UndoEventHandler ActionUndone;

        event UndoEventHandler ActionRedone;

        event EventHandler BeforeBeginCompoundAction;

        event EventHandler AfterEndCompoundAction;
    }
}
