// Stand-in of the host (IDE core) type IUndoableAction: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An action kept by an undo manager, which can be undone and redone.</summary>
    public interface IUndoableAction
    {
        string Description { get; }

        object Undo();

        object Redo();

        /// <summary>True when this action took the given later action in (nothing else is then recorded).</summary>
        bool Merge(IUndoableAction action);
    }
}
