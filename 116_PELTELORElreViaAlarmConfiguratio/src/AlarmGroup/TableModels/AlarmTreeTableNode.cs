/*
 * Represents one row of the alarm table: it wraps an IAlarm, or stands for the trailing blank row
 * used to add a new alarm when the alarm is null. GetValue turns alarm properties into cell
 * values. The leading columns use fixed AlarmColumn indices; minimum pending time, latch
 * variables, higher-priority alarm and messages use indices from the alarm column lookup.
 * IsEditable limits the blank row to its first input columns and locks some columns depending on
 * observation type and text list availability. SetValue passes each edit to the owning model,
 * which raises AlarmAdded for the blank row and AlarmChanged otherwise. After an addition, the
 * edited cell is focused on the primary thread.
 */
using System;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    /// <summary>
    /// Row adapter class for <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.AlarmTreeTableModel">
    /// <c>AlarmTreeTableModel</c></see>.<br></br>
    /// </summary>
    internal sealed class AlarmTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode
    {
        #region Delegates 

        /// <summary>
        /// Lets SetValue marshal the focus call through InvokeInPrimaryThread.
        /// </summary>
        private delegate void SetFocusInPrimaryDelegate(int iRowIndex, int iColIndex);

        #endregion Delegates 

        #region Fields 

        /// <summary>
        /// Null marks the blank row; the Alarm setter can fill it in later, which flips IsEmpty.
        /// </summary>
        private IAlarm _alarm;
        private AlarmTreeTableModel _owningModel;
        private IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Create a new empty instance.
        /// </summary>
        /// <param name="owningModel">The model containing this row.</param>
        internal AlarmTreeTableNode(AlarmTreeTableModel owningModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            Initialize(null, owningModel, alarmGroupObjectEditorModelListener);
        }

        /// <summary>
        /// Create a new instance for the given alarm.
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="owningModel">The model containing this row.</param>
        internal AlarmTreeTableNode(IAlarm alarm, AlarmTreeTableModel owningModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            Initialize(alarm, owningModel, alarmGroupObjectEditorModelListener);
        }

        /// <summary>
        /// Shared by both constructors; the empty constructor passes a null alarm.
        /// </summary>
        private void Initialize(PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarm alarm, AlarmTreeTableModel owningModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            _alarm = alarm;
            _owningModel = owningModel;
            _alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;
        }


        /// <summary>
        /// Only alarms implementing IAlarm3 store message IDs; for any other alarm the call has no
        /// effect.
        /// </summary>
        internal void SetMessageID(int iWhichMessage, string stID)
        {
            if (_alarm is IAlarm3)
            {
                (_alarm as IAlarm3).SetMessageID(iWhichMessage, stID);
            }
        }

        #endregion Constructors 

        #region Properties 

        internal IAlarm Alarm
        {
            get
            {
                return _alarm;
            }
            set
            {
                _alarm = value;
            }
        }

        internal bool IsEmpty
        {
            get
            {
                return null == _alarm;
            }
        }

        #endregion Properties 

        #region State && Behaviour 

        /// <see cref="PELTELOR.ElreVia.Controls.Controls.ITreeTableNode.GetIndex">ITreeTableNode.GetIndex</see> 
        public int GetIndex(ITreeTableNode node)
        {
            // Asks the owning model's sentinel rather than this node, so the result is the row
            // index of the argument among the root rows.
            return _owningModel.Sentinel.GetIndex(node);
        }

        /// <see cref="PELTELOR.ElreVia.Controls.Controls.ITreeTableNode.GetValue">ITreeTableNode.GetValue</see> 
        public object GetValue(int nColumnIndex)
        {
            // Blank rows and columns that match no case below show an empty string.
            object value = string.Empty;

            if (null != _alarm)
            {
                switch (nColumnIndex)
                {
                    case (int)AlarmColumn.ID:
                        value = _alarm.ID;
                        break;

                    case (int)AlarmColumn.ObservationType:
                        value = _alarm.ObservationType;
                        break;

                    case (int)AlarmColumn.Detail:
                        if (null != _alarm.ObservationType)
                        {
                            // Without an observation type the detail cell stays an empty string.
                            value = DefaultDetailAdapter.CreateInstance(_alarm.ObservationType);
                        }
                        break;

                    case (int)AlarmColumn.AlarmClass:
                        // Shows a not-available adapter when the model has no alarm classes, a
                        // not-selected adapter when the alarm has none, and otherwise the resolved
                        // class.
                        if (_owningModel.ExistAlarmClasses)
                        {
                            try
                            {
                                IAlarmClassObject alarmClass = _alarm.GetAlarmClass(_owningModel.ProjectHandle);
                                if (null == alarmClass)
                                {
                                    value = new NotSelectedAlarmClassAdapter();
                                }
                                else
                                {
                                    value = new DefaultAlarmClassAdapter(alarmClass, _alarm, _owningModel.ProjectHandle);
                                }
                            }
                            catch (AlarmClassNotFoundException e)
                            {
                                // When the named class cannot be found, the cell shows a not-found
                                // adapter and an error message is logged. The message position
                                // comes from the hash of the alarm ID and this column index, so it
                                // points at this cell.
                                value = new NotFoundAlarmClassAdapter();
                                string stMessage = string.Format(Strings.AlarmClassNotFound_Error, e.AlarmClassName);
                                int iModule = _alarm.ID.GetHashCode();
                                EditorPosition editorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarm, iModule, (byte)nColumnIndex);
                                AlarmManagementMessageCategory.AddErrorMessage(stMessage, _owningModel.ProjectHandle, _owningModel.AlarmGroupObject, editorPosition);
                            }
                        }
                        else
                        {
                            value = new NotAvailableAlarmClassAdapter();
                        }
                        break;

                    case (int)AlarmColumn.Deactivation:
                        value = GetStringValue(_alarm.Deactivation);
                        break;

                    case (int)AlarmColumn.Text:
                        // The text column is looked up in the text list by the alarm's ID.
                        value = _owningModel.TextListAdapter.GetText(_alarm.ID);
                        break;

                    default:
                        {
                            // Column indices past the fixed ones come from the alarm's lookup,
                            // because message and latch column counts vary per alarm group.
                            IAlarmColumnLookup2 extendedLookup = Utils.GetAlarmColumnLookup(_alarm);
                            int iTimeColumnIndex = extendedLookup.GetColumnIndex(AlarmProperty.MinimumPendingTime);
                            int iHigherPriorityAlarmColumnIndex = extendedLookup.GetColumnIndex(AlarmProperty.HigherPriorityAlarm);
                            int iWhichLatchVar = -1;
                            int iWhichMessage = -1;

                            if (nColumnIndex == iTimeColumnIndex)
                            {
                                value = GetStringValue(_alarm.MinPendingTime);
                            }
                            else if (extendedLookup.IsLatchVariable(nColumnIndex, out iWhichLatchVar))
                            {
                                // Alarms without IAlarm3 expose only two latch variables, so e.g.
                                // latch variable 3 on such an alarm leaves the empty string.
                                IAlarm3 extendedAlarmInterface = _alarm as IAlarm3;
                                if (null == extendedAlarmInterface)
                                {
                                    switch (iWhichLatchVar)
                                    {
                                        case 1:
                                            value = GetStringValue(_alarm.LatchVariable1);
                                            break;
                                        case 2:
                                            value = GetStringValue(_alarm.LatchVariable2);
                                            break;
                                    }
                                }
                                else
                                {
                                    value = GetStringValue(extendedAlarmInterface.GetLatchVariable(iWhichLatchVar));
                                }
                            }
                            else if (nColumnIndex == iHigherPriorityAlarmColumnIndex)
                            {
                                value = GetStringValue(_alarm.HigherPrioAlarm);
                            }
                            else if (extendedLookup.IsMessageColumn(nColumnIndex, out iWhichMessage))
                            {
                                IAlarm3 extendedAlarmInterface = _alarm as IAlarm3;
                                // Message IDs exist only on IAlarm3 alarms; for others the message
                                // cell stays empty.
                                if (null != extendedAlarmInterface)
                                {
                                    string stMessageID = extendedAlarmInterface.GetMessageID(iWhichMessage);
                                    value = _owningModel.TextListAdapter.GetText(stMessageID);
                                }
                            }
                        }
                        break;
                }
            }

            return value;
        }

        /// <see cref="PELTELOR.ElreVia.Controls.Controls.ITreeTableNode.IsEditable">ITreeTableNode.IsEditable</see> 
        public bool IsEditable(int nColumnIndex)
        {
            bool isEditable;

            if (IsEmpty)
            {
                // The blank row accepts input only in columns 1 and 2, which hold the observation
                // type and the details.
                isEditable = (1 == nColumnIndex || 2 == nColumnIndex);
            }
            else
            {
                IAlarmColumnLookup alarmColumnLookup = Utils.GetAlarmColumnLookup(_alarm);
                int timeColumnIndex = alarmColumnLookup.GetColumnIndex(AlarmProperty.MinimumPendingTime);
                if (timeColumnIndex == nColumnIndex && null != _alarm && null != _alarm.ObservationType)
                {
                    IObservationType observationType = _alarm.ObservationType;
                    // Minimum pending time is locked for event and change observations.
                    isEditable = (ObservationType.Event != observationType.Type && ObservationType.Change != observationType.Type);
                }
                else if (nColumnIndex == (int)AlarmColumn.Text || nColumnIndex == (int)AlarmColumn.ID)
                {
                    // ID and text cells are editable only while the text list adapter reports it
                    // is available.
                    isEditable = _owningModel.TextListAdapter.Available;
                }
                else if (nColumnIndex == (int)AlarmColumn.Detail)
                {
                    // Details are locked for event observations.
                    isEditable = !(_alarm.ObservationType is IEventObservation);
                }
                else
                {
                    isEditable = true;
                }
            }

            return isEditable;
        }

        /// <see cref="PELTELOR.ElreVia.Controls.Controls.ITreeTableNode.SetValue">ITreeTableNode.SetValue</see> 
        public void SetValue(int nColumnIndex, object value)
        {
            // IObject values are replaced by a clone with a cloned meta object, so handlers
            // receive a copy rather than the instance passed in.
            IObject @object = value as IObject;
            if (null != @object)
            {
                value = @object.Clone();
                ((IObject)value).MetaObject = @object.MetaObject.Clone() as IMetaObject;
            }

            int iIndex = this.GetIndex(this);

            if (IsEmpty)
            {
                // Typing details into the blank row first raises an addition with a new digital
                // observation in the observation type column, then raises the detail value as a
                // change to the same row.
                if ((int)AlarmColumn.Detail == nColumnIndex)
                {
                    IObservationType observationType = ChangeAlarmDetailTreeTableNodeAction.DigitalObservation.NewInstance;
                    _owningModel.RaiseAlarmAdded(this, iIndex, (int)AlarmColumn.ObservationType, observationType);
                    _owningModel.RaiseAlarmChanged(this, iIndex, nColumnIndex, value);
                }
                else
                {
                    _owningModel.RaiseAlarmAdded(this, iIndex, nColumnIndex, value);
                }
                // Focus is set on the primary thread with the row index taken before the events
                // were raised.
                APEnvironment.Engine.InvokeInPrimaryThread(new SetFocusInPrimaryDelegate(SetFocusInPrimary), new object[] { iIndex, nColumnIndex }, true);
            }
            else
            {
                _owningModel.RaiseAlarmChanged(this, iIndex, nColumnIndex, value);
            }
        }

        private void SetFocusInPrimary(int iRowIndex, int iColIndex)
        {
            _alarmGroupObjectEditorModelListener.FocusCell(iRowIndex, iColIndex);
        }

        /// <summary>
        /// Maps null to an empty string so cells never show null.
        /// </summary>
        private string GetStringValue(string stValue)
        {
            if (null == stValue)
            {
                return string.Empty;
            }

            return stValue;
        }
        #endregion State && Behaviour 
    }
}
