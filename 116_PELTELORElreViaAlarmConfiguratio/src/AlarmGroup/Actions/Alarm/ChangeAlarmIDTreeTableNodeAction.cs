using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>
    /// Represents an undoable action that changes the alarm ID of an alarm in the tree table.
    /// </summary>
    internal sealed class ChangeAlarmIDTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        private enum TextListAction
        { 
            UseExistingID,
            ChangeExistingID,
            CreateNewID
        }

        /// <summary>
        /// Slot zero is the default message; additional message n is stored at index n minus one.
        /// </summary>
        private const int DEFAULT_MESSAGE = 0;
        private TextListAction[] _textListActions;
        private string[] _stNewIDs;
        private string[] _stOldIDs;

        /// <summary>
        /// How the id string is created for the  the table cell.
        /// </summary>
        /// <remarks>
        /// The id string will only be created when an identifier with the specified characteristic is presented by the value. Also the id string must be validated.
        /// </remarks>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="value">The value whicht might be the plc observation identifier.</param>
        /// <param name="alarmGroupObjectModel">The model that contains the edited alarm to change.</param>
        /// <param name="alarmGroupObjectEditorModelListener">Receiver of events indicating relevant changes in the editor.</param>
        /// <returns>The undoable action to change the index of the observed alarm group object.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;
            // The arrays are sized for the larger of the model's and the alarm's message counts,
            // so every message ID has a slot.
            int iUpperLimit = alarmGroupObjectModel.CountMessages;
            IAlarm3 alarm3 = node.Alarm as IAlarm3;
            if (alarm3 != null)
            {
                iUpperLimit = Math.Max(iUpperLimit, alarm3.CountMessages);
            }
            string stNewID = value as string;
            string stOldID = null;
            string[] stNewIDs = new string[iUpperLimit];
            stNewIDs[DEFAULT_MESSAGE] = stNewID; 
            string[] stOldIDs = new string[iUpperLimit];
            TextListAction[] textListActions = new TextListAction[iUpperLimit];
            // The default message text list ID is the alarm ID itself, so renaming the alarm
            // renames that text entry.
            textListActions[DEFAULT_MESSAGE] = TextListAction.ChangeExistingID; // Default message uses the string expression of the alarm id.
            bool complete = false;

            if (stNewID != null)
            {
                // An invalid ID is reported and rejected with null, so no undo step is recorded.
                if (!Utils.IsValidAlarmID(stNewID))
                {
                    APEnvironment.MessageService.Error(string.Format(Strings.InvalidID_Error,stNewID),string.Empty);
                    return null;
                }
                stOldID = node.Alarm.ID;
                stOldIDs[DEFAULT_MESSAGE] = stOldID;
                if (!stNewID.Equals(stOldID))
                {
                    // The new ID must not be used by any alarm in the group object, so two alarms
                    // can never share an ID.
                    if (alarmGroupObjectModel.AlarmGroupObjectToRead.GetAlarm(stNewID) == null)
                    {
                        stOldIDs[DEFAULT_MESSAGE] = node.Alarm.ID;
                        if (alarm3 != null )
                        {
                            if (1 < alarm3.CountMessages)
                            {
                                // Additional messages start at number 2 and take IDs derived from
                                // the new alarm ID.
                                for (int iMessage = 2; iMessage <= alarm3.CountMessages; iMessage++)
                                {
                                    stOldIDs[iMessage - 1] = alarm3.GetMessageID(iMessage);
                                    stNewIDs[iMessage - 1] = Utils.GetAdditionalTextID(stNewID, iMessage);
                                }
                            }
                        }
                        complete = true;
                        for (int i = 0; i < iUpperLimit; i++)
                        {
                            // A null slot occurs when the model counts more messages than the
                            // alarm has; it has no text entry, so nothing is changed for it.
                            if (stNewIDs[i] == null)
                            {
                                textListActions[i] = TextListAction.UseExistingID;
                                continue;
                            }
                            if ( alarmGroupObjectModel.TextListAdapter.ContainsId(stOldIDs[i]) )
                            {
                                if ( alarmGroupObjectModel.TextListAdapter.ContainsId(stNewIDs[i]) )
                                {
                                    // If the new ID already has text, that text is used as it is
                                    // and nothing is renamed, added or removed.
                                    textListActions[i] = TextListAction.UseExistingID;
                                }
                                else
                                {
                                    textListActions[i] = TextListAction.ChangeExistingID;
                                }
                            }
                            else
                            {
                                if (alarmGroupObjectModel.TextListAdapter.ContainsId(stNewIDs[i]))
                                {
                                    textListActions[i] = TextListAction.UseExistingID;
                                }
                                else
                                {
                                    textListActions[i] = TextListAction.CreateNewID;
                                }
                            }
                        }
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(string.Format(Strings.AlarmIDAlreadyExists_Error,stNewID),string.Empty);
                    }
                }
            }

            if (complete)
            {
                if (((stOldID == null) && (stNewID != null)) || ((stOldID != null) && (stNewID == null)) || (stOldID != null) && (stNewID != null) && (!(stNewID.Equals(stOldID))))
                {
                    if (alarmGroupObjectModel.AlarmGroupObjectToModify != null)
                    {
                        action = new ChangeAlarmIDTreeTableNodeAction(node, iCol, stOldIDs, stNewIDs, textListActions, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
                }
            }
            return action;
        }

        /// <summary>
        /// The constructor creates an instance of the undoable action to change the alarm id of an edited alarm.
        /// </summary>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="value">The value that has been assigned to the ID table cell.</param>
        /// <param name="alarmGroupObjectModel">The model that contains the alarm to change.</param>
        /// <param name="alarmGroupObjectEditorModelListener">Receiver of events indicating relevant changes in the editor.</param>
        private ChangeAlarmIDTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string[] stOldIDs, string[] stNewIDs, TextListAction[] textListActions, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            _stNewIDs = stNewIDs;
            _stOldIDs = stOldIDs;
            _textListActions = textListActions;
        }

        #region IUndoableAction Members

        /// <summary>
        /// The text description of this undo/redo action.
        /// </summary>
        public string Description
        {
            get
            {
                return string.Format(Strings.ChangeAlarmIDTreeTableNodeAction_Description, _stOldIDs[DEFAULT_MESSAGE], _stNewIDs[DEFAULT_MESSAGE]);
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
                IAlarmGroupObject alarmGroupObject = _alarmGroupObjectModel.AlarmGroupObjectToModify;
                // Undo finds the alarm under its new ID; Redo finds it under its old ID.
                IAlarm alarm = alarmGroupObject.GetAlarm(_stNewIDs[DEFAULT_MESSAGE]);
                IAlarm3 alarm3 = alarm as IAlarm3;
                _node.Alarm.ID = _stOldIDs[DEFAULT_MESSAGE];
                if (alarm != null)
                {
                    // The alarm is removed under the ID it is stored by and added back under the
                    // other, so the group's lookup by ID stays correct.
                    alarm.ID = _stNewIDs[DEFAULT_MESSAGE];
                    alarmGroupObject.RemoveAlarm(alarm);
                    alarm.ID = _stOldIDs[DEFAULT_MESSAGE];
                    alarmGroupObject.AddAlarm(alarm);
                }
                if (alarm3 != null )
                {
                    // The message IDs are set on both the alarm and the node, so both keep the
                    // same additional message IDs.
                    for (int iMessage = 2; iMessage <= alarm3.CountMessages; iMessage++)
                    {
                        alarm3.SetMessageID(iMessage, _stOldIDs[iMessage-1]);
                        _node.SetMessageID(iMessage,_stOldIDs[iMessage-1]);
                    }
                }
                for (int iIndex = 0; iIndex < _textListActions.Length; ++iIndex)
                {
                    switch (_textListActions[iIndex])
                    {
                        case TextListAction.UseExistingID:
                            // Alarm ID has already been used in another language id. Nothing to be changed.
                            break;
                        case TextListAction.ChangeExistingID:
                            // The rename runs from the new ID back to the old one, the reverse of
                            // Redo.
                            _alarmGroupObjectModel.TextListAdapter.RenameId(_stNewIDs[iIndex], _stOldIDs[iIndex]);
                            break;
                        case TextListAction.CreateNewID:
                            // An entry created by Redo is removed here, so Undo leaves the text
                            // list as it was before.
                            _alarmGroupObjectModel.TextListAdapter.RemoveId(_stNewIDs[iIndex]);
                            break;
                    }
                }
            }
            catch (NonEditableTextListException exc)
            {
                // The alarm and its references still take the ID; only the text list can't follow, and
                // that is reported.
                APEnvironment.MessageService.Error(exc.Message, string.Empty);
            }
            UpdateAlarmIDGenerator();
            // References are updated only after the rename, so higher priority links follow
            // the ID that is now in use.
            UpdateAlarmReferences(_stNewIDs[DEFAULT_MESSAGE], _stOldIDs[DEFAULT_MESSAGE]);
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            // The position is worked out from the ID in effect after the step, so the renamed row
            // can be selected again.
            return GetEditorPosition(_stOldIDs[DEFAULT_MESSAGE]);
        }

        /// <summary>
        /// Redo the undone action.
        /// </summary>
        /// <returns>The affected editor position is returned to be able to select the changed row.</returns>
        public object Redo()
        {
            try
            {
                IAlarmGroupObject alarmGroupObject = _alarmGroupObjectModel.AlarmGroupObjectToModify;
                IAlarm alarm = alarmGroupObject.GetAlarm(_stOldIDs[DEFAULT_MESSAGE]);
                IAlarm3 alarm3 = alarm as IAlarm3;
                _node.Alarm.ID = _stNewIDs[DEFAULT_MESSAGE];
                if (alarm != null)
                {
                    alarm.ID = _stOldIDs[DEFAULT_MESSAGE];
                    alarmGroupObject.RemoveAlarm(alarm);
                    alarm.ID = _stNewIDs[DEFAULT_MESSAGE];
                    alarmGroupObject.AddAlarm(alarm);
                }
                if (alarm3 != null)
                {
                    for (int iMessage = 2; iMessage <= alarm3.CountMessages; iMessage++)
                    {
                        alarm3.SetMessageID(iMessage, _stNewIDs[iMessage - 1]);
                        _node.SetMessageID(iMessage, _stNewIDs[iMessage - 1]);
                    }
                }
                for (int iIndex = 0; iIndex < _textListActions.Length; ++iIndex)
                {
                    switch (_textListActions[iIndex])
                    {
                        case TextListAction.UseExistingID:
                            // Alarm ID has already been used in another language id. Nothing to be changed.
                            break;
                        case TextListAction.ChangeExistingID:
                            _alarmGroupObjectModel.TextListAdapter.RenameId(_stOldIDs[iIndex], _stNewIDs[iIndex]);
                            break;
                        case TextListAction.CreateNewID:
                            // Redo adds the entry again because Undo removed it.
                            _alarmGroupObjectModel.TextListAdapter.AddId(_stNewIDs[iIndex]);
                            break;
                    }
                }
            }
            catch (NonEditableTextListException exc)
            {
                APEnvironment.MessageService.Error(exc.Message, string.Empty);
            }
            UpdateAlarmIDGenerator();
            UpdateAlarmReferences(_stOldIDs[DEFAULT_MESSAGE], _stNewIDs[DEFAULT_MESSAGE]);
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            return GetEditorPosition(_stNewIDs[DEFAULT_MESSAGE]);
        }

        /// <summary>
        /// If the alarm group object will be renamed, then any references to a higher prio alarm must be updated manually to maintain valid references.
        /// </summary>
        /// <remarks> Note: This process will raise events causing a groan in the view which is unavoidable becuase every alarm references can reference every alarm in the local alarm group object.</remarks>
        /// <param name="stOldID">The old ID which has been used as a reference.</param>
        /// <param name="stNewID">The new ID for references to the alarm.</param>
        private void UpdateAlarmReferences(string stOldID, string stNewID)
        {
            // update references to this alarm within the alarm configuration.
            AlarmTreeTableNode[] nodes = _alarmGroupObjectModel.AlarmTreeTableModel.Nodes;
            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    IAlarm alarm = nodes[i].Alarm;
                    if (alarm != null)
                    {
                        // Each node gets a change event so the tree shows the updated reference.
                        if (stOldID.Equals(alarm.HigherPrioAlarm))
                        {
                            alarm.HigherPrioAlarm = stNewID;
                            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(nodes[i]);
                        }
                    }
                }
            }
            // The alarms in the group object are updated too, with no view event; those changes
            // are stored data, not node display.
            IAlarm[] alarmsInGroupObject = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
            if (alarmsInGroupObject != null)
            {
                for (int iIndex = 0; iIndex < alarmsInGroupObject.Length; ++iIndex)
                {
                    if (stOldID.Equals(alarmsInGroupObject[iIndex].HigherPrioAlarm))
                    {
                        alarmsInGroupObject[iIndex].HigherPrioAlarm = stNewID;
                    }
                }
            }
        }

        private EditorPosition GetEditorPosition(string stID)
        {
            // The position is keyed by the ID's string hash, so it changes with every rename.
            int iHashCode = stID.GetHashCode();
            return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmGroup, iHashCode, (byte)0);
        }

        #endregion
    }
}
