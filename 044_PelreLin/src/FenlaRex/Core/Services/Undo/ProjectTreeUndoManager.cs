// Written for this build: the family's project tree undo manager (not shipped), with only what its callers use.
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services.Undo
{
    /// <summary>
    /// The undo manager of the project tree: the undo manager of the family's actions, with actions grouped into one
    /// undo step while a group, a command or a compound action is open (they take its action id), and actions
    /// deferred until the outermost command ends.
    /// </summary>
    public class ProjectTreeUndoManager : UndoRedoManager, IProjectTreeUndoManager2
    {
        private sealed class Scope
        {
            public Scope(uint groupId, EditActionType actionType)
            {
                GroupId = groupId;
                ActionType = actionType;
            }

            public uint GroupId { get; }

            public EditActionType ActionType { get; }
        }

        private readonly Stack<Scope> _groups = new Stack<Scope>();
        private readonly Stack<Scope> _commands = new Stack<Scope>();
        private readonly List<IEditorConfigAction> _deferredActions = new List<IEditorConfigAction>();
        private bool _nativeUndoManagerAttached;

        /// <summary>Whether the plug-in's steps are kept beside the host project's own undo steps.</summary>
        public bool IsNativeUndoManagerAttached => _nativeUndoManagerAttached;

        public void AttachNativeUndoManager()
        {
            _nativeUndoManagerAttached = true;
        }

        public void UnattachNativeUndoManager()
        {
            _nativeUndoManagerAttached = false;
        }

        /// <summary>Opens a group when none is open (true); inside an open group it gives that group's type (false).</summary>
        public bool BeginGroupAction(out EditActionType actionType)
        {
            if (_groups.Count > 0)
            {
                actionType = _groups.Peek().ActionType;
                return false;
            }
            actionType = _commands.Count > 0 ? _commands.Peek().ActionType : EditActionType.Unknown;
            _groups.Push(new Scope(CurrentGroupIdOrNew(), actionType));
            return true;
        }

        public void AddGroupAction(IEditorConfigAction configAction)
        {
            AddAction(configAction);
        }

        public void EndGroupAction()
        {
            if (_groups.Count > 0)
            {
                _groups.Pop();
            }
        }

        /// <summary>A command (and the commands it runs) is one undo step.</summary>
        public void BeginCommandAction(EditActionType actionType)
        {
            _commands.Push(new Scope(CurrentGroupIdOrNew(), actionType));
        }

        /// <summary>When the outermost command ends, the actions deferred during it are run, in the step of the command.</summary>
        public void EndCommandAction()
        {
            if (_commands.Count == 0)
            {
                return;
            }
            if (_commands.Count == 1)
            {
                var deferred = new List<IEditorConfigAction>(_deferredActions);
                _deferredActions.Clear();
                foreach (var action in deferred)
                {
                    AddAction(action);
                }
            }
            _commands.Pop();
        }

        /// <summary>While an undo or redo runs, the actions themselves restore the state: the extra handling is skipped.</summary>
        public bool SkipCurrentAction()
        {
            return IsInUndo || IsInRedo;
        }

        /// <summary>The action id of the open group, command or compound action; 0 when none is open.</summary>
        public uint GetCurrentActionGroupId()
        {
            if (_groups.Count > 0)
            {
                return _groups.Peek().GroupId;
            }
            return _commands.Count > 0 ? _commands.Peek().GroupId : 0;
        }

        public bool IsCommandAction(EditActionType actionType)
        {
            return _commands.Count > 0 && _commands.Peek().ActionType == actionType;
        }

        /// <summary>Inside a command the action waits until the outermost command ends; outside one it runs at once.</summary>
        public void DeferAction(IEditorConfigAction configAction)
        {
            if (_commands.Count == 0)
            {
                AddAction(configAction);
                return;
            }
            _deferredActions.Add(configAction);
        }

        /// <summary>Runs the action and keeps its step open: the actions added until EndCompoundAction join it.</summary>
        public void BeginCompoundAction(IEditorConfigAction configAction)
        {
            AddAction(configAction);
            _groups.Push(new Scope(configAction.ActionId, configAction.ActionType));
        }

        public void EndCompoundAction()
        {
            EndGroupAction();
        }

        /// <summary>An action takes the id of the open group or command, or a new id of its own.</summary>
        public override void AddAction(IEditorConfigAction configAction)
        {
            configAction.ActionId = CurrentGroupIdOrNew();
            base.AddAction(configAction);
        }

        public override void Clear()
        {
            _deferredActions.Clear();
            base.Clear();
        }

        private uint CurrentGroupIdOrNew()
        {
            uint groupId = GetCurrentActionGroupId();
            return groupId != 0 ? groupId : GenerateActionId();
        }
    }
}
