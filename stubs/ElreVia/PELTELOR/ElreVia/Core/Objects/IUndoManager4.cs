// Stand-in of the host (IDE core) type IUndoManager4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An undo manager that also tells when a compound action is closed, whether it failed or not.</summary>
    public interface IUndoManager4 : IUndoManager3
    {
        event EventHandler AfterEndCompoundAction2;
    }
}
