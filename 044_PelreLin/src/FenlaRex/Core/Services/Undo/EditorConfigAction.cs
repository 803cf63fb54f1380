// Written for this build: the family's base of undoable editor actions (not shipped), with only what its callers use.
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services.Undo
{
    /// <summary>
    /// Base of an action the project tree undo manager runs and keeps: a derived action carries out
    /// its change in Execute and takes it back in Undo; Redo runs Execute again, and a failed
    /// Execute is rolled back by Undo. The undo manager groups actions by ActionId.
    /// </summary>
    public abstract class EditorConfigAction : IEditorConfigAction
    {
        /// <summary>The node the action works on.</summary>
        protected IPSNode _currentNode;

        protected EditActionType _ActionType = EditActionType.Unknown;

        public uint ActionId { get; set; }

        public IPSNode NodeInAction => _currentNode;

        public EditActionType ActionType => _ActionType;

        public INativeConfigAction NativeAction { get; set; }

        public virtual bool CanExecute()
        {
            return true;
        }

        public abstract bool Execute();

        /// <summary>Takes the action back; the base has nothing of its own to take back.</summary>
        public virtual void Undo()
        {
        }

        public virtual void Redo()
        {
            Execute();
        }

        public virtual void Rollback()
        {
            Undo();
        }

        /// <summary>The base holds nothing that needs releasing.</summary>
        public virtual void Cleanup()
        {
        }

        public virtual void UpdateActionInfo(IPSNode node, EditActionType type)
        {
            _currentNode = node;
            _ActionType = type;
        }

        /// <summary>The base action carries no station id of its own.</summary>
        public virtual void UpdateStationId()
        {
        }
    }
}
