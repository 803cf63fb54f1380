using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>
    /// Represents an undoable action that changes an alarm message with it's textlist entry in the tree table.
    /// </summary>
    internal sealed class ChangeAlarmMessageTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        private TextListRowState _textListRowState;
        private string _stID;
        private string _stOldMessage;
        private string _stNewMessage;

        /// <summary>
        /// How the alarm text is created for the table cell.
        /// </summary>
        /// <remarks>
        /// Depends on the observation type and the text list that is used.
        /// If a different text list is expected in the nodes alarm group object then a new Textlist entry must be created.
        /// </remarks>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="value">The value for the table cell.</param>
        /// <param name="alarmGroupObjectModel">The model contains the alarm and it's textlist.</param>
        /// <param name="listener">As part of the model it receives information about relevant table cell information other than the alarm message.</param>
        /// <returns>An undoable action that can create a new table cell or change an existing one. Needed for undo/redo.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;
            string stID = null;
            string stOldMessage = null;
            string stNewMessage = null;
            // Existing is the default, and that state never sets complete, so an unchanged row
            // creates no action.
            TextListRowState textListRowState = TextListRowState.Existing;
            bool complete = false;

            ITextListRowAdapter textListRow = value as ITextListRowAdapter;
            if (textListRow != null)
            {
                stID = node.Alarm.ID;
                stNewMessage = textListRow.Default; 
                textListRowState = textListRow.State;
                switch (textListRow.State)
                {
                   
                    // A new row has no previous text, so the old message stays null and Undo
                    // removes the ID instead of restoring text.
                    case TextListRowState.CreatedNew:
                        complete = true;
                        break;
                    case TextListRowState.Modified:
                        // The old text is read from the text list before the change is applied,
                        // because it is what Undo writes back.
                        stOldMessage = alarmGroupObjectModel.TextListAdapter.GetText(stID).Default;
                        complete = true;
                        break;
                }
            }
            if (complete)
            {
                // A null message and a message with a value count as different here, unlike the
                // empty-string check used for details.
                if (((stOldMessage == null) && (stNewMessage != null)) || ((stOldMessage != null) && (stNewMessage == null)) || (stOldMessage != null) && (stNewMessage != null) && (!(stNewMessage.Equals(stOldMessage))))
                {
                    if (alarmGroupObjectModel.AlarmGroupObjectToModify != null)
                    {
                        action = new ChangeAlarmMessageTreeTableNodeAction(node, iCol, stID, stOldMessage, stNewMessage, textListRowState, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
                }
            }
            return action;
        }

        /// <summary>
        /// The constructor creates an instance of the undoable action with table cell information.
        /// </summary>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="value">The value that has been assigned to the table cell.</param>
        /// <param name="alarmGroupObjectModel">The model contains the alarm and the textlist.</param>
        /// <param name="listener">As part of the model it receives information about relevant table cell information other than the alarm message.</param>
        private ChangeAlarmMessageTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stID, string stOldMessage, string stNewMessage, TextListRowState textListRowState, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            _stID = stID;
            _stOldMessage = stOldMessage;
            _stNewMessage = stNewMessage;
            _textListRowState = textListRowState;
        }

        #region IUndoableAction Members

        /// <summary>
        /// The text description of this undo/redo action.
        /// </summary>
        public string Description
        {
            get
            {
                string stOldMessage = _stOldMessage;
                if (stOldMessage == null)
                {
                    stOldMessage = string.Empty;
                }
                return string.Format(Strings.ChangeAlarmMessageTreeTableNodeAction_Description, stOldMessage, _stNewMessage);
            }
        }

        /// <summary>
        /// Undo the previous action.
        /// </summary>
        /// <returns>The affected editor position for selecting the changed row.</returns>
        public object Undo()
        {
            try
            {
                switch (_textListRowState)
                {
                    case TextListRowState.CreatedNew:
                        // Undoing a newly created row removes its ID from the text list
                        // completely.
                        _alarmGroupObjectModel.TextListAdapter.RemoveId(_stID);
                        break;
                    case TextListRowState.Modified:
                        _alarmGroupObjectModel.TextListAdapter.SetText(_stID, _stOldMessage);
                        break;
                }
                _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            }
            catch (NonEditableTextListException)
            {
            }
            return EditorPosition;

        }

        /// <summary>
        /// Redo the undone action.
        /// </summary>
        /// <returns>The affected editor position is returned to be able to select the changed row.</returns>
        public object Redo()
        {
            try
            {
                // The text list changed event is turned off while the text is set, so the model
                // does not treat this edit as an outside change; without it the change could be
                // handled twice.
                _alarmGroupObjectModel.DetachFromTextlistChangedEvent();
                try
                {
                    _alarmGroupObjectModel.TextListAdapter.SetText(_stID, _stNewMessage);
                }
                finally
                {
                    _alarmGroupObjectModel.AttachToTextlistChangedEvent();
                }
                _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            }
            catch (NonEditableTextListException)
            {
            }
            return EditorPosition;
        }

        #endregion
    }
}
