// Stand-in of the host (IDE core) type IUndoManager5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An undo manager that tells before an undo or redo, and that can stop recording.</summary>
    public interface IUndoManager5 : IUndoManager4
    {
        event UndoEventHandler BeforeActionUndo;

        event UndoEventHandler BeforeActionRedo;

        bool Recording { get; set; }
    }
}
