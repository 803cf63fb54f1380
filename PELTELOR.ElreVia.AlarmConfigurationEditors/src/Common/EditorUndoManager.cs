// Written for this build: part of 116's own code that was not shipped: the undo side of an editor's controller.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Performs an editor's actions and records them in the project's undo manager; raises ActionUndone and
    /// ActionRedone when the project's undo manager undoes or redoes one of them.
    /// </summary>
    internal sealed class EditorUndoManager
    {
        IUndoManager _projectUndoManager;
        readonly HashSet<IUndoableAction> _actions = new HashSet<IUndoableAction>();

        internal event UndoEventHandler ActionUndone;

        internal event UndoEventHandler ActionRedone;

        internal IUndoManager ProjectUndoManager
        {
            get { return _projectUndoManager; }
        }

        /// <summary>Follows the undo manager of the project (null: none).</summary>
        internal void Attach(IUndoManager projectUndoManager)
        {
            if (_projectUndoManager == projectUndoManager)
                return;
            Detach();
            _projectUndoManager = projectUndoManager;
            IUndoManager2 undoManager2 = _projectUndoManager as IUndoManager2;
            if (undoManager2 != null)
            {
                undoManager2.ActionUndone += OnProjectActionUndone;
                undoManager2.ActionRedone += OnProjectActionRedone;
            }
        }

        internal void Detach()
        {
            IUndoManager2 undoManager2 = _projectUndoManager as IUndoManager2;
            if (undoManager2 != null)
            {
                undoManager2.ActionUndone -= OnProjectActionUndone;
                undoManager2.ActionRedone -= OnProjectActionRedone;
            }
            _projectUndoManager = null;
        }

        /// <summary>Performs the action and records it (without a project undo manager it is only performed); what it returned.</summary>
        internal object Execute(IUndoableAction action)
        {
            object result = action.Redo();
            _actions.Add(action);
            if (_projectUndoManager != null)
                _projectUndoManager.AddAction(action);
            return result;
        }

        void OnProjectActionUndone(object sender, UndoEventArgs e)
        {
            if (e.Action != null && _actions.Contains(e.Action) && ActionUndone != null)
                ActionUndone(this, e);
        }

        void OnProjectActionRedone(object sender, UndoEventArgs e)
        {
            if (e.Action != null && _actions.Contains(e.Action) && ActionRedone != null)
                ActionRedone(this, e);
        }
    }
}
