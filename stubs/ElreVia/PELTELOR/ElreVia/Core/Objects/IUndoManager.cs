// Stand-in of the host (IDE core) type IUndoManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The undo manager of a project: undo and redo stacks, compound actions, save point.</summary>
    public interface IUndoManager
    {
        void Clear();

        bool CanUndo { get; }

        string NextUndoAction { get; }

        bool CanRedo { get; }

        string NextRedoAction { get; }

        object Undo();

        object Redo();

        void BeginCompoundAction(string stDescription);

        void EndCompoundAction();

        bool InCompoundAction { get; }

        bool InUndo { get; }

        bool InRedo { get; }

        void AddAction(IUndoableAction action);

        void RemoveLastAction();

        void SetSavePoint();

        bool Dirty { get; }
    }
}
