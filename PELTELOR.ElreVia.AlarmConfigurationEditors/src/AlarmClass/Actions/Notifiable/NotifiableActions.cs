// Written for this build: part of 116's own code that was not shipped: the undoable actions on the rows of the notification action table.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
    /// <summary>A cell of a row with an action: the notifiable (a new one of the chosen kind), a transition (on or off) or the deactivation.</summary>
    internal sealed class ChangeAlarmNotificationTreeTableNodeAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        readonly IAlarmNotifiable _oldNotifiable;
        readonly IAlarmNotifiable _newNotifiable;
        readonly AlarmStateTransition _transition;
        readonly bool _bNewRelevant;
        readonly string _stOldDeactivation;
        readonly string _stNewDeactivation;
        readonly int _nTransition;

        internal ChangeAlarmNotificationTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, iCol, value, alarmClassObjectModel, listener)
        {
            IAlarmNotificationAction action = node.AlarmNotificationAction;
            if (action == null)
                return;
            _nTransition = node.TransitionIndex(iCol);
            if (node.IsColumnIndex(iCol, 0))
            {
                IAlarmNotifiable chosen = value as IAlarmNotifiable;
                _bUndoRedoPossible = chosen != null && (action.Executable == null || action.Executable.GetType() != chosen.GetType());
                _oldNotifiable = action.Executable;
                _newNotifiable = chosen == null ? null : chosen.NewInstance;
            }
            else if (_nTransition >= 0)
            {
                _transition = node.AlarmStateTransitionWrappers[_nTransition].AlarmStateTransition;
                _bNewRelevant = value is bool && (bool)value;
                _bUndoRedoPossible = value is bool && _bNewRelevant != action.IsRelevantTransition(_transition);
            }
            else if (iCol == node.ColDeactivation)
            {
                _stOldDeactivation = action.Deactivation;
                _stNewDeactivation = value as string;
                _bUndoRedoPossible = value is string && (_stOldDeactivation ?? string.Empty) != (_stNewDeactivation ?? string.Empty);
            }
        }

        public string Description
        {
            get { return Strings.AddAlarmNotificationTreeTableNodeAction_Description; }
        }

        object Apply(bool bRedo)
        {
            if (!_bUndoRedoPossible)
                return _editorPosition;
            IAlarmNotificationAction action = _node.AlarmNotificationAction;
            if (_node.IsColumnIndex(_iCol, 0))
                action.Executable = bRedo ? _newNotifiable : _oldNotifiable;
            else if (_nTransition >= 0)
            {
                if (bRedo == _bNewRelevant)
                    action.AddRelevantTransition(_transition);
                else
                    action.RemoveRelevantTransition(_transition);
                _node.AlarmStateTransitionWrappers[_nTransition].Selected = bRedo == _bNewRelevant;
            }
            else
                action.Deactivation = bRedo ? _stNewDeactivation : _stOldDeactivation;
            _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
            return _editorPosition;
        }

        public object Undo() { return Apply(false); }

        public object Redo() { return Apply(true); }
    }

    /// <summary>Details typed into the table: the settings of the notifiable, read from them (e.g. "x := 1" for a variable).</summary>
    internal sealed class ChangeAlarmNotificationDetailTreeTableNodeAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        readonly IAlarmNotifiable _old;
        readonly IAlarmNotifiable _new;

        ChangeAlarmNotificationDetailTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, IAlarmNotifiable oldNotifiable, IAlarmNotifiable newNotifiable, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, iCol, null, model, listener)
        {
            _old = oldNotifiable;
            _new = newNotifiable;
            _bUndoRedoPossible = true;
        }

        internal static IUndoableAction CreateAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
        {
            string stDetails = value as string;
            IAlarmNotifiable current = node.AlarmNotificationAction == null ? null : node.AlarmNotificationAction.Executable;
            if (stDetails == null || current == null)
                return null;
            IAlarmNotifiable changed = (IAlarmNotifiable)((ICloneable)current).Clone();
            IVariableNotifiable variable = changed as IVariableNotifiable;
            IMessageNotifiable message = changed as IMessageNotifiable;
            IExecuteNotifiable execute = changed as IExecuteNotifiable;
            ICallNotifiable call = changed as ICallNotifiable;
            if (variable != null)
            {
                int nAssign = stDetails.IndexOf(":=", StringComparison.Ordinal);
                variable.LValue = (nAssign < 0 ? stDetails : stDetails.Substring(0, nAssign)).Trim();
                variable.RValue = nAssign < 0 ? string.Empty : stDetails.Substring(nAssign + 2).Trim();
            }
            else if (message != null)
                message.Message = stDetails;
            else if (execute != null)
            {
                string[] parts = NotifiableDetails.ChangeParametersNotifiableAction.Parse(stDetails);
                execute.Executable = parts.Length == 0 ? string.Empty : parts[0];
                execute.Parameters = parts.Skip(1).ToArray();
            }
            else if (call != null)
                call.FunctionblockInstance = stDetails.Trim();
            string stOld = Details(current), stNew = Details(changed);
            return stOld == stNew ? null : new ChangeAlarmNotificationDetailTreeTableNodeAction(node, iRow, iCol, current, changed, model, listener);
        }

        static string Details(IAlarmNotifiable notifiable)
        {
            try
            {
                return notifiable.Details;
            }
            catch (IncompleteConfigurationException)
            {
                return string.Empty;
            }
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeAlarmDetailsTreeTableNodeAction_Description, Details(_old), Details(_new)); }
        }

        object Set(IAlarmNotifiable notifiable)
        {
            _node.AlarmNotificationAction.Executable = notifiable;
            _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
            _alarmClassObjectModel.HandleAlarmNotifableChanged(notifiable);
            return _editorPosition;
        }

        public object Undo() { return Set(_old); }

        public object Redo() { return Set(_new); }
    }

    /// <summary>Deletes the selected actions (rows and from the class); undo puts them back at their places.</summary>
    internal sealed class DeleteAlarmNotificationTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        readonly List<KeyValuePair<int, AlarmNotificationTreeTableNode>> _rows = new List<KeyValuePair<int, AlarmNotificationTreeTableNode>>();

        internal DeleteAlarmNotificationTreeTableNodeAction(int[] selection, AlarmNotificationTreeTableNode[] nodes, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(model, listener)
        {
            if (nodes == null)
                return;
            foreach (AlarmNotificationTreeTableNode node in nodes)
                _rows.Add(new KeyValuePair<int, AlarmNotificationTreeTableNode>(node.GetIndex(node), node));
            _rows.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        public string Description
        {
            get { return Strings.DeleteAlarmTreeTableNodeAction_Description; }
        }

        public object Redo()
        {
            IAlarmClassObject alarmClass = _alarmClassObjectModel.AlarmClassObjectToModify;
            for (int i = _rows.Count - 1; i >= 0; i--)
            {
                _alarmClassObjectModel.AlarmNotificationTreeTableModel.DeleteRow(_rows[i].Key);
                alarmClass.RemoveNotificationAction(_rows[i].Value.AlarmNotificationAction);
            }
            return EditorPosition.ADVANCED_TABLE_NOTIFIABLE;
        }

        public object Undo()
        {
            IAlarmClassObject alarmClass = _alarmClassObjectModel.AlarmClassObjectToModify;
            foreach (KeyValuePair<int, AlarmNotificationTreeTableNode> row in _rows)
            {
                _alarmClassObjectModel.AlarmNotificationTreeTableModel.InsertRow(row.Value, row.Key);
                alarmClass.InsertNotificationAction(Math.Min(row.Key, alarmClass.NotificationActions.Length), row.Value.AlarmNotificationAction);
            }
            return EditorPosition.ADVANCED_TABLE_NOTIFIABLE;
        }
    }

    /// <summary>Inserts pasted actions (made for this class's acknowledge method) at a row; with bReplaceSelection the action of that row is replaced.</summary>
    internal sealed class InsertAlarmNotificationTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        readonly List<AlarmNotificationTreeTableNode> _nodes = new List<AlarmNotificationTreeTableNode>();
        readonly int _nIndex;
        readonly AlarmNotificationTreeTableNode _replaced;

        internal InsertAlarmNotificationTreeTableNodeAction(IAlarmNotificationAction[] actions, int nIndex, bool bReplaceSelection, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(model, listener)
        {
            AlarmNotificationTreeTableModel table = model.AlarmNotificationTreeTableModel;
            _nIndex = Math.Max(0, nIndex);
            if (bReplaceSelection && _nIndex < table.RowCount && !table.Nodes[_nIndex].IsEmpty)
                _replaced = table.Nodes[_nIndex];
            foreach (IAlarmNotificationAction pasted in actions)
            {
                IAlarmNotificationAction action = APEnvironment.AlarmNotificationActionFactory.CreateInstance(table.AcknowledgeMethod);
                action.Executable = pasted.Executable;
                action.Deactivation = pasted.Deactivation;
                foreach (AlarmStateTransition transition in table.AlarmStateTransitions)
                    if (pasted.IsRelevantTransition(transition))
                        action.AddRelevantTransition(transition);
                _nodes.Add(new AlarmNotificationTreeTableNode(action, table));
            }
        }

        public string Description
        {
            get { return Strings.AddAlarmNotificationTreeTableNodeAction_Description; }
        }

        public object Redo()
        {
            IAlarmClassObject alarmClass = _alarmClassObjectModel.AlarmClassObjectToModify;
            AlarmNotificationTreeTableModel table = _alarmClassObjectModel.AlarmNotificationTreeTableModel;
            if (_replaced != null)
            {
                table.DeleteRow(_nIndex);
                alarmClass.RemoveNotificationAction(_replaced.AlarmNotificationAction);
            }
            for (int i = 0; i < _nodes.Count; i++)
            {
                table.InsertRow(_nodes[i], _nIndex + i);
                alarmClass.InsertNotificationAction(Math.Min(_nIndex + i, alarmClass.NotificationActions.Length), _nodes[i].AlarmNotificationAction);
            }
            table.EnsureEmptyNode();
            return EditorPosition.ADVANCED_TABLE_NOTIFIABLE;
        }

        public object Undo()
        {
            IAlarmClassObject alarmClass = _alarmClassObjectModel.AlarmClassObjectToModify;
            AlarmNotificationTreeTableModel table = _alarmClassObjectModel.AlarmNotificationTreeTableModel;
            for (int i = _nodes.Count - 1; i >= 0; i--)
            {
                table.DeleteRow(_nIndex + i);
                alarmClass.RemoveNotificationAction(_nodes[i].AlarmNotificationAction);
            }
            if (_replaced != null)
            {
                table.InsertRow(_replaced, _nIndex);
                alarmClass.InsertNotificationAction(Math.Min(_nIndex, alarmClass.NotificationActions.Length), _replaced.AlarmNotificationAction);
            }
            return EditorPosition.ADVANCED_TABLE_NOTIFIABLE;
        }
    }
}
