namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    using System;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

    /// <summary>
    /// Inserts pasted or imported alarms at one table position and keeps their message texts and
    /// latch variable counts in step with the alarms already in the group. The constructor only
    /// prepares, and Redo performs the insertion.
    /// </summary>
    internal sealed class InsertAlarmTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        /// <summary>The alarms to insert and their new IDs.</summary>
        private InsertedAlarm[] _alarmsToInsert;

        #region private fields regarding texts

        /// <summary>we must know where to take the texts from...</summary>
        private ITextListAdapter _textListAdapterSource;
        /// <summary>... and where to insert the taken texts.</summary>
        private ITextListAdapter _textListAdapterTarget;

        #endregion

        #region private fields regarding selection

        /// <summary>Where to insert?</summary>
        private int _iInsertPosition;
        /// <summary>Has identifiers to be determined new?</summary>
        private bool _bExactlyOneRowSelected;

        #endregion

        #region fields for updating the table model when inserting into "flat" table model

        /// <summary>In how many alarms we need to add some latch variables.</summary>
        private int _iCountLatchVarsToAddInExistingAlarms = 0;
        /// <summary>In how many alarms we need to add some latch variables after having pasted the alarms.</summary>
        private int _iCountLatchVarsToAddInPastedAlarms = 0;

        /// <summary>In how many alarms we need to add some messages after having pasted them?</summary>
        private int _iCountMessageColumnsToAddInPastedAlarms = 0;
        /// <summary>In how many alarms we need to remove some messages after having pasted them?</summary>
        private int _iCountMessageColumnsToDeleteInPastedAlarms = 0;
        
        #endregion

        private AlarmGroupObjectEditorController _alarmGroupObjectEditorController;

#region construction

        /// <summary>
        /// Initializes a new instance of the <see cref="InsertAlarmTreeTableNodeAction" /> class.
        /// </summary>
        /// <param name="alarms">The alarms to insert. Never <c>null</c>.</param>
        /// <param name="textList">The textlist taken from the clipboard. May be <c>null</c>.</param>
        /// <param name="iInsertPosition">The position where to insert the alarm into the table.</param>
        /// <param name="bExactlyOneRowSelected">Has it to be inserted before or behind an existing alarm?</param>
        /// <param name="bDetermineNewIDs">Determines whether the alarms must get new IDs.</param>
        /// <param name="alarmGroupObjectEditorController">The alarm group object's editor controller.</param>
        /// <param name="alarmGroupObjectEditorModelListener">Where to notify changes in the model.</param>
        internal InsertAlarmTreeTableNodeAction(
            IAlarm[] alarms, 
            ITextListObject textList,
            Int32 iInsertPosition,
            bool bExactlyOneRowSelected, 
            bool bDetermineNewIDs,
            AlarmGroupObjectEditorController alarmGroupObjectEditorController,
            IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(alarmGroupObjectEditorController, alarmGroupObjectEditorModelListener)
        {
            _alarmGroupObjectEditorController = alarmGroupObjectEditorController;
            _iInsertPosition = iInsertPosition;
            _bExactlyOneRowSelected = bExactlyOneRowSelected;

            // setup the text list for reading
            if (textList == null)
            {
                // Without a clipboard text list, texts are read from the target list itself, so
                // source and target are the same adapter.
                _textListAdapterSource = _alarmGroupObjectModel.TextListAdapter;
            }
            else
            {
                _textListAdapterSource = new DefaultTextListAdapter(textList, true);
            }

            // setup the text list for writing
            _textListAdapterTarget = _alarmGroupObjectModel.TextListAdapter;

            // do we really have to check for new IDs?
            int iCountAlarmsToInsert = alarms.Length;
            // Even when not copying, one ID that is already in the target text list forces new IDs
            // for the whole set, not only for that alarm.
            if (bDetermineNewIDs == false)
            {
                for (int i = 0; bDetermineNewIDs == false && i < iCountAlarmsToInsert; ++i)
                {
                    bDetermineNewIDs = _textListAdapterTarget.ContainsId(alarms[i].ID);
                }
            }

            // set the alarms with new unique IDs
            _alarmsToInsert = new InsertedAlarm[iCountAlarmsToInsert];
            for (int i = 0; i < iCountAlarmsToInsert; ++i)
            {
                // Each alarm gets its own node now, so Undo and Redo reuse the same node objects
                // every time.
                AlarmTreeTableNode node = new AlarmTreeTableNode(
                    alarmGroupObjectEditorController.AlarmTreeTableModel,
                    alarmGroupObjectEditorModelListener);

                _alarmsToInsert[i] = new InsertedAlarm(node);

                node.Alarm = alarms[i];

                // determine new unique ID when
                // a) copying
                // b) the ID is already contained in the target text list
                string stID = (bDetermineNewIDs == true) ? 
                    string.Empty + alarmGroupObjectEditorController.AlarmIDGenerator.GetNext(true) : 
                    alarms[i].ID;
                // Loops until the generator yields an ID not yet in the target text list, so a
                // reused ID is never written over an existing text.
                while (_textListAdapterTarget.ContainsId(stID) == true)
                {
                    stID = string.Empty + alarmGroupObjectEditorController.AlarmIDGenerator.GetNext(true);
                }

                // Rember old ID for Undo/Redo...
                _alarmsToInsert[i].OldID = alarms[i].ID;

                // ... then change the ID of the alarm to put into the list
                alarms[i].ID = stID;

                // Ensure that we are writing an alarm within "ElreVia Tools" flavor, not "PaperUI"...
                IAlarm2 alarm2 = alarms[i] as IAlarm2;
                if (alarm2 != null)
                {
                    // Resets the internal ID to zero on every inserted alarm that supports it.
                    alarm2.InternalID = 0;
                }

                // ... set up new IDs for all messages...
                IAlarm3 alarm3 = alarms[i] as IAlarm3;
                if (alarm3 != null)
                {
                    int iCount = alarm3.CountMessages;
                    // Message 1 shares the alarm ID, so only messages 2 and up carry their own
                    // IDs. Their old IDs are kept so Redo can read the source texts.
                    if (1 < iCount)
                    {
                        // Take the additional message IDs from the newly inserted alarm...
                        for (int j = 2; j <= iCount; ++j)
                        {
                            string stID2 = alarm3.GetMessageID(j);
                            _alarmsToInsert[i].SetOldAdditionalTextID(j, stID2);

                            // Set the new message IDs...
                            stID2 = Utils.GetAdditionalTextID(stID, j);
                            alarm3.SetMessageID(j, stID2);
                        }
                    }
                }
            } // setting up new IDs has been done
            
            // has the number of message columns changed?
            // similar to the latch variables...
            int iCountMessageColumnsBefore = 2;
            // Defaults of 2 latch variables and 1 message apply when the group is empty or its
            // first alarm is not an IAlarm3. Only the first alarm of each set is sampled, so all
            // alarms in a set are taken to have the same counts.
            int iCountMessagesAfter = 1;
            IAlarm[] existingAlarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
            if (existingAlarms != null && existingAlarms.Length > 0)
            {
                IAlarm3 alarmformessagecount = existingAlarms[0] as IAlarm3;
                if (alarmformessagecount != null)
                {
                    iCountMessageColumnsBefore = alarmformessagecount.CountLatchVariables;
                    iCountMessagesAfter = alarmformessagecount.CountMessages;
                }
            }

            int iCountMessageColumnsAfterInserting = 2;
            int iCountMessagesInsertedAlarm = 1;
            if (_alarmsToInsert.Length > 0)
            {
                IAlarm3 alarmformessagecount = _alarmsToInsert[0].NodeToInsert.Alarm as IAlarm3;
                if (alarmformessagecount != null)
                {
                    iCountMessageColumnsAfterInserting = alarmformessagecount.CountLatchVariables;
                    iCountMessagesInsertedAlarm = alarmformessagecount.CountMessages;
                }
            }

            // do we need to add rows with some latch variable columns
            // or do we need to remove some for the inserted alarms in the next step
            // (UI level allows only one new in the pasted set)
            // OK: bisher war immer nur ein eingefügter (pasted/imported) Alarm möglich...
            if (iCountMessageColumnsBefore < iCountMessageColumnsAfterInserting)
            {
                // Only one of the two latch counters is ever non-zero. For example, existing
                // alarms have 2 latch variables and pasted ones 4: then 2 are added to every
                // existing alarm.
                _iCountLatchVarsToAddInExistingAlarms = iCountMessageColumnsAfterInserting - iCountMessageColumnsBefore;
            }
            else if (iCountMessageColumnsBefore > iCountMessageColumnsAfterInserting)
            {
                _iCountLatchVarsToAddInPastedAlarms = iCountMessageColumnsBefore - iCountMessageColumnsAfterInserting;
            }

            // do we need to add some message columns because of the inserted alarms?
            // Only one message is allowed in clipboards...
            if (iCountMessagesInsertedAlarm < iCountMessagesAfter)
            {
                // For example, the group has 3 messages and the pasted alarm has 1: then 2
                // messages are added to each pasted alarm in Redo.
                _iCountMessageColumnsToAddInPastedAlarms = iCountMessagesAfter - iCountMessagesInsertedAlarm;
            }
            // or do we have to remove some message columns because of the inserted alarms?
            else if (iCountMessagesInsertedAlarm > iCountMessagesAfter)
            {
                _iCountMessageColumnsToDeleteInPastedAlarms = iCountMessagesInsertedAlarm - iCountMessagesAfter;
            }
        }

#endregion

        #region IUndoableAction Members

        public string Description
        {
            get { return Strings.InsertAlarmTreeTableNodeAction_Description; }
        }

        /// <summary>
        /// Deletes rows at the same position once per inserted alarm, because each deletion shifts
        /// the next inserted row into that position.
        /// </summary>
        public object Undo()
        {
            AlarmTreeTableModel tableModelJustInCaseIHaveToReinitialize = _alarmGroupObjectModel.AlarmTreeTableModel;
            IAlarm[] theAlarms = null;
            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(tableModelJustInCaseIHaveToReinitialize);

                for (int iCount = _alarmsToInsert.Length, i = 0; i < iCount; ++i)
                {
                    tableModelJustInCaseIHaveToReinitialize.DeleteRow(_iInsertPosition);
                    _alarmGroupObjectModel.AlarmGroupObjectToModify.RemoveAlarm(
                        _alarmsToInsert[i].NodeToInsert.Alarm);

                    // Uses the alarm's current, new ID, so only texts added by Redo are removed
                    // and the source entries under the old IDs stay untouched.
                    _textListAdapterTarget.RemoveId(_alarmsToInsert[i].NodeToInsert.Alarm.ID);

                    // messages can come from clipboard - remove too
                    IAlarm3 alarm3 = _alarmsToInsert[i].NodeToInsert.Alarm as IAlarm3;
                    if (alarm3 != null)
                    {
                        int iCount2 = alarm3.CountMessages;
                        if (1 < iCount2)
                        {
                            for (int j = 2; j <= iCount2; ++j)
                            {
                                string stID = alarm3.GetMessageID(j);
                                _textListAdapterTarget.RemoveId(stID);
                            }
                        }
                    }
                }
                if (_bExactlyOneRowSelected)
                {
                    _alarmGroupObjectModel.SelectedAlarmsChanged(new int[] { _iInsertPosition });
                }
                UpdateAlarmIDGenerator();
                
                // BEGIN: UNDDO Latch Variables and Additional Message columns are not supported well

                // we have to reset the things that have probably be done in the Execute() function
                // first we have more or less texts we have to remove
                if (0 < _iCountMessageColumnsToAddInPastedAlarms)
                {
                    for (int i = 0; i < _alarmsToInsert.Length; ++i)
                    {
                        RemoveMessages(_alarmsToInsert[i].NodeToInsert.Alarm,
                            _iCountMessageColumnsToAddInPastedAlarms);
                    }
                }
                else if (0 < _iCountMessageColumnsToDeleteInPastedAlarms)
                {
                    for (int i = 0; i < _alarmsToInsert.Length; ++i)
                    {
                        AddMessages(_alarmsToInsert[i].NodeToInsert.Alarm,
                            _iCountMessageColumnsToDeleteInPastedAlarms);
                    }
                }

                // second we have to change the number of latch variables in the alarms
                // either in the existing ones...
                if (0 < _iCountLatchVarsToAddInExistingAlarms)
                {
                    theAlarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
                    if (theAlarms != null && theAlarms.Length > 0)
                    {
                        for (int i = 0; i < theAlarms.Length; ++i)
                        {
                            RemoveLatchVariables(theAlarms[i], _iCountLatchVarsToAddInExistingAlarms);
                        }
                    }
                }
                // ... or in the pasted ones
                else if (0 < _iCountLatchVarsToAddInPastedAlarms)
                {
                    for (int i = 0; i < _alarmsToInsert.Length; ++i)
                    {
                        RemoveLatchVariables(_alarmsToInsert[i].NodeToInsert.Alarm,
                            _iCountLatchVarsToAddInPastedAlarms);
                    }
                }
                // END: UNDDO Latch Variables and Additional Message columns are not supported well
            }
            finally
            {
                // EndUpdate runs in finally, so the listener is released even if the model changes
                // throw.
                _alarmGroupObjectEditorModelListener.EndUpdate(tableModelJustInCaseIHaveToReinitialize);
            }

            // Discard the table model for the alarms, which causes a rebuild
            theAlarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
            // Rebuilds the table model from the alarm group after every batch edit rather than
            // patching rows.
            _alarmGroupObjectEditorController.CreateAlarmsTableModel(theAlarms);

            return EditorPosition.Default;
        }

        public object Redo()
		{
            AlarmTreeTableModel tableModelJustInCaseIHaveToReinitialize = _alarmGroupObjectModel.AlarmTreeTableModel;
            IAlarm[] theAlarms = null;
            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(tableModelJustInCaseIHaveToReinitialize);

                // BEGIN - ADDITIONAL TEXTS & LATCH VARIABLES

                // first we have more or less texts we have to remove
                if (0 < _iCountMessageColumnsToDeleteInPastedAlarms)
                {
                    for (int i = 0; i < _alarmsToInsert.Length; ++i)
                    {
                        RemoveMessages(_alarmsToInsert[i].NodeToInsert.Alarm,
                            _iCountMessageColumnsToDeleteInPastedAlarms);
                    }
                }
                else if (0 < _iCountMessageColumnsToAddInPastedAlarms)
                {
                    for (int i = 0; i < _alarmsToInsert.Length; ++i)
                    {
                        AddMessages(_alarmsToInsert[i].NodeToInsert.Alarm,
                            _iCountMessageColumnsToAddInPastedAlarms);
                    }
                }

                // second we have to change the number of latch variables in the alarms
                if (0 < _iCountLatchVarsToAddInExistingAlarms)
                {
                    theAlarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
                    if (theAlarms != null && theAlarms.Length > 0)
                    {
                        for (int i = 0; i < theAlarms.Length; ++i)
                        {
                            AddLatchVariables(theAlarms[i], _iCountLatchVarsToAddInExistingAlarms);
                        }
                    }
                }
                else if (0 < _iCountLatchVarsToAddInPastedAlarms)
                {
                    for (int i = 0; i < _alarmsToInsert.Length; ++i)
                    {
                        AddLatchVariables(_alarmsToInsert[i].NodeToInsert.Alarm,
                            _iCountLatchVarsToAddInPastedAlarms);
                    }
                }

                // END - ADDITIONAL TEXTS & LATCH VARIABLES

                int iCount = _alarmsToInsert.Length;
                // Inserts in reverse at a fixed position, so the alarms end up in their original
                // order. For example, inserting C, then B, then A at position 5 gives A, B, C.
                for (int i = iCount - 1; i >= 0; --i)
                {
					// right order to add child nodes (probably needed for a hierarchy in parent/child-class-mode)?
                    tableModelJustInCaseIHaveToReinitialize.InsertRow(_alarmsToInsert[i].NodeToInsert, _iInsertPosition);
                    _alarmGroupObjectModel.AlarmGroupObjectToModify.AddAlarm(_alarmsToInsert[i].NodeToInsert.Alarm);

                    // add text of alarm itself
                    string stID = _alarmsToInsert[i].NodeToInsert.Alarm.ID;
                    // The new ID must exist in the target before SetText. The text itself is read
                    // from the source under the old ID.
                    _textListAdapterTarget.AddId(stID);
                    ITextListRowAdapter row =
                        _textListAdapterSource.GetText(_alarmsToInsert[i].OldID);
                    _textListAdapterTarget.SetText(stID, row.Default);

                    // add texts of additional messages
                    IAlarm3 alarm3 = _alarmsToInsert[i].NodeToInsert.Alarm as IAlarm3;
                    if (alarm3 != null)
                    {
                        int iCount2 = alarm3.CountMessages;
                        if (1 < iCount2)
                        {
                                // Take the additional message IDs from the newly inserted alarm...
                                for (int j = 2; j <= iCount2; ++j)
                                {
                                    stID = alarm3.GetMessageID(j);
                                    string stID2 = _alarmsToInsert[i].GetOldAdditionalTextID(j);
                                    _textListAdapterTarget.AddId(stID);
                                    // A message without a remembered old ID gets an empty entry
                                    // only, with no text copied.
                                    if (stID2 != null)
                                    {
                                        row = _textListAdapterSource.GetText(stID2);
                                        _textListAdapterTarget.SetText(stID, row.Default);
                                    }
                                }
                        }
                    }
                }
                if (_bExactlyOneRowSelected)
                {
                    // Moves the selection past the inserted block. For example, 3 alarms at
                    // position 5 select row 8.
                    _alarmGroupObjectModel.SelectedAlarmsChanged(new int[] { _iInsertPosition + iCount });
                }
                UpdateAlarmIDGenerator();
            }
            finally
            {
                _alarmGroupObjectEditorModelListener.EndUpdate(tableModelJustInCaseIHaveToReinitialize);
            }

            // Discard the table model for the alarms, which causes a rebuild
            theAlarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
            _alarmGroupObjectEditorController.CreateAlarmsTableModel(theAlarms);

			return EditorPosition.Default;	
		}

        #endregion

        /// <summary>Adds the given number of messages to the alarm.</summary>
        private void AddMessages(IAlarm alarm, Int32 iCountMessagesToAdd)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountMessagesToAdd; ++i)
                {
                    alarm3.AddMessage();
                    int iCount = alarm3.CountMessages;
                    // The ID is derived from the alarm and the new message's 1-based index, which
                    // equals the count right after AddMessage.
                    string stID = Utils.GetAdditionalTextID(alarm, iCount);
                    alarm3.SetMessageID(iCount, stID);
                }
            }
        }

        private void AddLatchVariables(IAlarm alarm, Int32 iCountLatchVariablesToAdd)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountLatchVariablesToAdd; ++i)
                {
                    alarm3.AddLatchVariable();
                }
            }
        }

        private void RemoveMessages(IAlarm alarm, Int32 iCountMessagesToRemove)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountMessagesToRemove; ++i)
                {
                    // Always removes from the end, so index CountMessages is the last message.
                    alarm3.RemoveMessage(alarm3.CountMessages);
                }
            }
        }

        private void RemoveLatchVariables(IAlarm alarm, Int32 iCountLatchVariablesToRemove)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountLatchVariablesToRemove; ++i)
                {
                    alarm3.RemoveLatchVariable(alarm3.CountLatchVariables);
                }
            }
        }

        #region helper class InsertedAlarm

        /// <summary>
        /// Keeps a pasted alarm's node together with the IDs it had before renaming, so Redo can
        /// look up the source texts.
        /// </summary>
        private class InsertedAlarm
        {
            private AlarmTreeTableNode _nodeToInsert;
            private string _stOldID;
            private System.Collections.Generic.Dictionary<int, string> _htAdditionalMessageIDs;

            internal InsertedAlarm(AlarmTreeTableNode nodeToInsert)
            {
                _nodeToInsert = nodeToInsert;

                // Remember old ID for Undo/Redo...
                _htAdditionalMessageIDs = new System.Collections.Generic.Dictionary<int,string>();
            }

            internal AlarmTreeTableNode NodeToInsert
            {
                get { return _nodeToInsert; }
            }

            internal string OldID
            {
                get { return _stOldID; }
                set { _stOldID = value; }
            }

            internal void SetOldAdditionalTextID(int iWhichMessage, string stID)
            {
                // Dictionary.Add throws on a duplicate index, so each message index may be
                // recorded only once per alarm.
                _htAdditionalMessageIDs.Add(iWhichMessage, stID);
            }
            internal string GetOldAdditionalTextID(int iWhichMessage)
            {
                string stRetVal = null;
                _htAdditionalMessageIDs.TryGetValue(iWhichMessage, out stRetVal);
                return stRetVal;
            }
        }

        #endregion 
    }
}
