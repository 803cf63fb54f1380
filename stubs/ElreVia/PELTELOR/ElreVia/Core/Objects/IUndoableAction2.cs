// Stand-in of the host (IDE core) type IUndoableAction2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An undoable action that may refuse to be undone or redone.</summary>
    public interface IUndoableAction2 : IUndoableAction
    {
        bool CheckUndo();

        bool CheckRedo();
    }
}
