/*
 * Undoable action that deletes alarm rows from the alarm tree table and from the alarm group
 * object being edited. The constructor pairs each selected row index with its node. Redo removes
 * both the table rows and the alarms, and Undo puts them back at the stored indices. Each pass
 * runs between BeginUpdate and EndUpdate on the model listener and then calls
 * UpdateAlarmIDGenerator.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    using System;

    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

    internal sealed class DeleteAlarmTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        private AlarmTreeTableNodeAndLocation[] _selection;

        internal DeleteAlarmTreeTableNodeAction(Int32[] selection, AlarmTreeTableNode[] selectedDeletableNodes, 
            IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            // Indices and nodes are paired by position; if the two arrays differ in length, the
            // surplus entries of the longer one are dropped.
            int len = Math.Min(selection.Length, selectedDeletableNodes.Length);
            _selection = new AlarmTreeTableNodeAndLocation[len];
            for (int i = 0; i < len; i++)
            {
                _selection[i] = new AlarmTreeTableNodeAndLocation(selection[i], selectedDeletableNodes[i]);
            }
        }

        #region IUndoableAction Members

        public string Description
        {
            get { return Strings.DeleteAlarmTreeTableNodeAction_Description; }
        }

        public object Undo()
        {
            AlarmTreeTableModel tableModelJustInCaseIHaveToReinitialize = _alarmGroupObjectModel.AlarmTreeTableModel;

            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(tableModelJustInCaseIHaveToReinitialize);

                // Reinserts in stored order, the reverse of Redo, so with ascending indices each
                // row lands at its original place: for rows 2 and 5, row 2 returns first, and then
                // index 5 is correct again.
                for (int i = 0; i < _selection.Length; ++i)
                {
                    Int32 iRow = _selection[i].Index;
                    tableModelJustInCaseIHaveToReinitialize.InsertRow(_selection[i].Node, iRow);
                    _alarmGroupObjectModel.AlarmGroupObjectToModify.AddAlarm(_selection[i].Node.Alarm);
                }
                UpdateAlarmIDGenerator();
            }
            finally
            {
                // Placed in finally so that EndUpdate always pairs with BeginUpdate, even if an
                // insert throws.
                _alarmGroupObjectEditorModelListener.EndUpdate(tableModelJustInCaseIHaveToReinitialize);
            }

            return EditorPosition.Default;
        }

        public object Redo()
        {
            AlarmTreeTableModel tableModelJustInCaseIHaveToReinitialize = _alarmGroupObjectModel.AlarmTreeTableModel;

            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(tableModelJustInCaseIHaveToReinitialize);

                // Deletes from the last entry backwards so that earlier removals don't shift later
                // indices: for rows 2 and 5, row 5 goes first and index 2 still points at the
                // right row.
                for (int i = _selection.Length - 1; i >= 0; --i)
                {
                    Int32 iRow = _selection[i].Index;
                    tableModelJustInCaseIHaveToReinitialize.DeleteRow(iRow);
					 _alarmGroupObjectModel.AlarmGroupObjectToModify.RemoveAlarm(_selection[i].Node.Alarm);
                }
                UpdateAlarmIDGenerator();
            }
            finally
            {
                _alarmGroupObjectEditorModelListener.EndUpdate(tableModelJustInCaseIHaveToReinitialize);
            }

            return EditorPosition.Default;
        }

        #endregion

        /// <summary>
        /// Read-only pair of a node and the row index it occupied before deletion.
        /// </summary>
        private sealed class AlarmTreeTableNodeAndLocation
        {
            private AlarmTreeTableNode _node;
            private Int32 _iIndex;

            public AlarmTreeTableNodeAndLocation(Int32 iIndex, AlarmTreeTableNode node)
            {
                _node = node;
                _iIndex = iIndex;
            }

            public AlarmTreeTableNode Node
            {
                get { return _node; }
            }

            public Int32 Index
            {
                get { return _iIndex; }
            }
        }

    }
}
