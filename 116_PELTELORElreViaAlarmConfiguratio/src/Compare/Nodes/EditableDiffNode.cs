/*
 * Represents a single editable value in the alarm compare tree and writes an accepted value back
 * into a modifiable project object. Each node stores the value, a ConfigurationEntry naming which
 * setting it is, and an optional assignment description. The description locates the sub-item
 * inside the owning object: an alarm, notification action, parameter or display state. GetString
 * and EqualsFlat drive display and matching. AssignValue dispatches first on the target object's
 * type, then on the description type, and finally switches on the entry to pick the property and
 * cast the value.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    internal class EditableDiffNode : AttributedDiffNode, IDiffGenericNode, IDiffGenericNodeWithSimpleValue
    {
        #region Private fields

        /// <summary>
        /// Compared and written back as-is; the casts in the AssignValue overloads require its
        /// runtime type to match the target property exactly.
        /// </summary>
        protected readonly object _value;
        protected readonly ConfigurationEntry _eConfigurationEntry;
        /// <summary>
        /// Null when a constructor without a description is used; then only object-level entries
        /// (group, class or storage settings) can be assigned.
        /// </summary>
        private readonly IAssignmentDescription _assignmentDescription;
        /// <summary>
        /// Not readonly, unlike the other fields; null when the chosen constructor takes no icon.
        /// </summary>
        protected Icon _icon;
        #endregion

        #region Internal constructors

        internal EditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
        {
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _assignmentDescription = assignmentDescription;
        }

        internal EditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription, System.Drawing.Icon icon)
        {
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _assignmentDescription = assignmentDescription;
            _icon = icon;
        }

        internal EditableDiffNode(object value, ConfigurationEntry eConfigurationEntry)
        {
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
        }

        internal EditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, System.Drawing.Icon icon)
        {
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _icon = icon;
        }
        #endregion

        #region IDiffGenericNode Members

        #region Implements IDiffGenericNode

        /// <summary>
        /// Returns a new empty array on each call, so these nodes are leaves; being fixed-size, the
        /// array rejects Add with NotSupportedException.
        /// </summary>
        public System.Collections.Generic.IList<IDiffGenericNode> ChildNodes
        {
            get { return new IDiffGenericNode[0]; }
        }

        /// <summary>
        /// Equal when the other node is any EditableDiffNode, including subclasses, holding an
        /// equal value, or when both values are null. Equality uses object.Equals on the boxed
        /// values, so a byte 5 and an int 5 are not equal, because boxed value types also compare
        /// their type.
        /// </summary>
        public virtual bool EqualsFlat(IDiffGenericNode other)
        {
            EditableDiffNode other2 = other as EditableDiffNode;
            if (other2 == null)
                return false;

            if (this._value == null)
            {
                return other2._value == null;
            }

            return this._value.Equals(other2._value);
        }
        public virtual System.Drawing.Icon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Null values render as an empty string; otherwise the value's own ToString is used.
        /// </summary>
        public virtual string GetString()
        {
            if (_value == null)
            {
                return string.Empty;
            }

            return _value.ToString();
        }

        #endregion

        #endregion

        #region IDiffGenericNodeWithSimpleValue Members
        #region Implements IDiffGenericNodeWithSimpleValue

        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Dispatches on the runtime type of the target, testing IAlarmGroupObject3 first, then
        /// IAlarmClassObject, then IDatabaseFileAlarmStorageObject; an object matching none of them
        /// is left unchanged.
        /// </summary>
        public virtual void AssignValue(IObject modifiableObject, object value)
        {
            if (modifiableObject is IAlarmGroupObject3)
            {
                AssignValue((IAlarmGroupObject3)modifiableObject, value);
            }
            else if (modifiableObject is IAlarmClassObject)
            {
                AssignValue((IAlarmClassObject)(IObject)modifiableObject, value);
            }
            else if (modifiableObject is IDatabaseFileAlarmStorageObject)
            {
                AssignValue((IDatabaseFileAlarmStorageObject)modifiableObject, value);
            }
        }

        #endregion
        #endregion

        #region private methods

        /// <summary>
        /// Applies the value to an alarm group. With an alarm description the entry addresses a
        /// property of the alarm at that index, and every case returns, so the group-level switch
        /// below is skipped. Any other description, or none, reaches the group-level switch
        /// instead.
        /// </summary>
        private void AssignValue(IAlarmGroupObject3 alarmGroupObject, object value)
        {
            if (_assignmentDescription is IAlarmAssignmentDescription)
            {
                int iWhichLatchVariable = -1;

                IAlarmAssignmentDescription alarmDescription = (IAlarmAssignmentDescription)_assignmentDescription;
                // The index comes from the description and must be valid for the group's alarm
                // list.
                IAlarm alarm = alarmGroupObject.Alarms[alarmDescription.Index];
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.AlarmID:
                        alarm.ID = (string)value;
                        return;
                    case ConfigurationEntry.AlarmDeactivation:
                        alarm.Deactivation = (string)value;
                        return;
                    case ConfigurationEntry.AlarmAlarmClass:
                        alarm.SetAlarmClass((IAlarmClassObject)value);
                        return;
                    case ConfigurationEntry.MinPendingTime:
                        alarm.MinPendingTime = (string)value;
                        return;
                    case ConfigurationEntry.LatchVar1:
                        alarm.LatchVariable1 = (string)value;
                        return;
                    case ConfigurationEntry.LatchVar2:
                        alarm.LatchVariable2 = (string)value;
                        return;
                    // The higher-priority alarm is stored by ID only; a null alarm clears the
                    // reference by assigning null.
                    case ConfigurationEntry.HigherPrioAlarm:
                        string strHigherPrioAlarm = null;
                        IAlarm higherprioalarm = (IAlarm)value;
                        if (higherprioalarm != null)
                        {
                            strHigherPrioAlarm = higherprioalarm.ID;
                        }
                        alarm.HigherPrioAlarm = strHigherPrioAlarm;
                        return;
                    // All expression-style entries write the same Expression property, so the
                    // alarm's observation type must implement IExpressionObservation for any of
                    // them.
                    case ConfigurationEntry.DigitalExpression:
                    case ConfigurationEntry.UpperLimitExpression:
                    case ConfigurationEntry.LowerLimitExpression:
                    case ConfigurationEntry.AreaExpression:
                    case ConfigurationEntry.ChangeExpression:
                        ((IExpressionObservation)(IObservationType)alarm.ObservationType).Expression = (string)value;
                        return;
                    // Comparison entries require an ISingleComparisonObservation and a boxed
                    // Operator value.
                    case ConfigurationEntry.DigitalComparison:
                    case ConfigurationEntry.UpperLimitComparison:
                    case ConfigurationEntry.LowerLimitComparison:
                        ((ISingleComparisonObservation)(IObservationType)alarm.ObservationType).Comparison = (Operator)value;
                        return;
                    case ConfigurationEntry.DigitalExpressionToCompareWith:
                    case ConfigurationEntry.UpperLimitExpressionToCompareWith:
                    case ConfigurationEntry.LowerLimitExpressionToCompareWith:
                        ((ISingleComparisonObservation)(IObservationType)alarm.ObservationType).ExpressionToCompare = (string)value;
                        return;
                    // Hysteresis entries share one property on IHysteresisSupportingObservation.
                    case ConfigurationEntry.UpperLimitHysteresis:
                    case ConfigurationEntry.LowerLimitHysteresis:
                    case ConfigurationEntry.AreaHysteresis:
                        ((IHysteresisSupportingObservation)(IObservationType)alarm.ObservationType).Hysteresis = (string)value;
                        return;
                    case ConfigurationEntry.AreaLowerBoundExpression:
                        ((IAreaObservation)(IObservationType)alarm.ObservationType).LowerBound = (string)value;
                        return;
                    case ConfigurationEntry.AreaUpperBoundExpression:
                        ((IAreaObservation)(IObservationType)alarm.ObservationType).UpperBound = (string)value;
                        return;
                    case ConfigurationEntry.AreaLowerBoundOperator:
                        ((IAreaObservation)(IObservationType)alarm.ObservationType).ComparisonLowerBound = (Operator)value;
                        return;
                    case ConfigurationEntry.AreaUpperBoundOperator:
                        ((IAreaObservation)(IObservationType)alarm.ObservationType).ComparisonUpperBound = (Operator)value;
                        return;

                    // Remaining entries are treated as numbered latch variables. They apply only
                    // to IAlarm3 alarms, only for entries in the latch range, and only when the
                    // derived number does not exceed CountLatchVariables; anything else is
                    // ignored. Example: an entry value of 1003 gives latch number 3, which is
                    // written only if the alarm reports at least three latch variables.
                    default:
                        IAlarm3 alarm3 = alarm as IAlarm3;
                        if (alarm3 != null && IsLatchVariable(_eConfigurationEntry, out iWhichLatchVariable) && (iWhichLatchVariable <= alarm3.CountLatchVariables))
                        {
                            alarm3.SetLatchVariable(iWhichLatchVariable, (string)value);
                        }
                        return;
                }
            }

            // Group-level settings; entries not listed here are ignored.
            switch (_eConfigurationEntry)
            {
                case ConfigurationEntry.TextList:
                    ((IAlarmGroupObject2)alarmGroupObject).SetTextList((PELTELOR.ElreVia.TextList.ITextListObject)value);
                    break;
                case ConfigurationEntry.AlarmGroupAlarmStorage:
                    ((IAlarmGroupObject)alarmGroupObject).SetAlarmStorage((IAlarmStorageObject)value);
                    break;
                case ConfigurationEntry.AlarmGroupDeactivation:
                    ((IAlarmGroupObject)alarmGroupObject).Deactivation = (string)value;
                    break;
            }
        }

        /// <summary>
        /// Applies the value to an alarm class. The first chain handles at most one of the
        /// transition, parameter or notification-action descriptions, each addressing a
        /// notification action by Index. The state-description check that follows is separate and
        /// returns after setting display options. Otherwise the class-level switch runs, which acts
        /// only on its four entries.
        /// </summary>
        private void AssignValue(IAlarmClassObject alarmClassObject, object value)
        {
            if (_assignmentDescription is IAlarmStateTransitionAssignmentDescription)
            {
                IAlarmStateTransitionAssignmentDescription transitionDescription = (IAlarmStateTransitionAssignmentDescription)_assignmentDescription;
                if (ConfigurationEntry.RelevantTransition == _eConfigurationEntry)
                {
                    // For a transition node the value is a boxed bool: true adds the transition to
                    // the action at Index, false removes it.
                    bool bAdd = (bool)value;
                    AlarmStateTransition transition = transitionDescription.StateTransition;
                    if (bAdd)
                    {
                        alarmClassObject.NotificationActions[transitionDescription.Index].AddRelevantTransition( transition);
                    }
                    else
                    {
                        alarmClassObject.NotificationActions[transitionDescription.Index].RemoveRelevantTransition(transition);
                    }
                }
            }
            else if (_assignmentDescription is IParameterAssignmentDescription)
            {
                IParameterAssignmentDescription paramDescription = (IParameterAssignmentDescription)_assignmentDescription;
                IAlarmNotificationAction notificationAction = alarmClassObject.NotificationActions[paramDescription.Index];
                switch (_eConfigurationEntry)
                {
                    // ParameterIndex selects the slot in the executable's parameter list; the
                    // executable must implement IExecuteNotifiable.
                    case ConfigurationEntry.ExecuteNotifiableParameters:
                        ((IExecuteNotifiable)(IExecutableNotification)notificationAction.Executable).Parameters[paramDescription.ParameterIndex] = (string)value;
                        break;
                    // For call notifications the same ParameterIndex selects a structure
                    // component, whose RValue receives the text.
                    case ConfigurationEntry.CallNotifiableAdditionalParameterAssigment:
                        ((ICallNotifiable)(IExecutableNotification)notificationAction.Executable).StructureComponents[paramDescription.ParameterIndex].RValue = (string)value;
                        break;
                }
            }
            else if (_assignmentDescription is INotificationActionAssignmentDescription)
            {
                INotificationActionAssignmentDescription notificationActionDescription = (INotificationActionAssignmentDescription)_assignmentDescription;
                IAlarmNotificationAction notificationAction = alarmClassObject.NotificationActions[notificationActionDescription.Index];
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.NotificationActionDeactivation:
                        notificationAction.Deactivation = (string)value;
                        break;
                    case ConfigurationEntry.VariableNotifiableLValue:
                        ((IVariableNotifiable)(IExecutableNotification)notificationAction.Executable).LValue = (string)value;
                        break;
                    case ConfigurationEntry.VariableNotifiableRValue:
                        ((IVariableNotifiable)(IExecutableNotification)notificationAction.Executable).RValue = (string)value;
                        break;
                    case ConfigurationEntry.CallNotifiableFBInstance:
                        ((ICallNotifiable)(IExecutableNotification)notificationAction.Executable).FunctionblockInstance = (string)value;
                        break;
                    case ConfigurationEntry.ExecuteNotifiableExecutable:
                        ((IExecuteNotifiable)(IExecutableNotification)notificationAction.Executable).Executable = (string)value;
                        break;
                }
            }

            if (_assignmentDescription is IAlarmStateAssignmentDescription)
            {
                IAlarmStateAssignmentDescription stateDescription = (IAlarmStateAssignmentDescription)_assignmentDescription;
                // Display options are fetched for the state named in the description and modified
                // in place.
                IDisplayOptions displayOptions = alarmClassObject.GetDisplayOptions(stateDescription.State);
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.FontName:
                        displayOptions.FontName = (string)value;
                        break;
                    case ConfigurationEntry.FontSize:
                        // Unboxing needs an exact type match: the value must be a boxed float, not
                        // a double or an int.
                        displayOptions.FontSize = (float)value;
                        break;
                    case ConfigurationEntry.FontStyle:
                        displayOptions.Style = (FontStyleFlags)value;
                        break;
                    case ConfigurationEntry.FontColor:
                        displayOptions.FontColor = (System.Drawing.Color)value;
                        break;
                    case ConfigurationEntry.BackgroundColor:
                        displayOptions.BackgroundColor = (INullableColor)value;
                        break;
                    case ConfigurationEntry.BitmapID:
                        displayOptions.BitmapID = (string)value;
                        break;
                    case ConfigurationEntry.Transparent:
                        displayOptions.Transparent = (bool)value;
                        break;
                    case ConfigurationEntry.TransparentColor:
                        displayOptions.TransparentColor = (INullableColor)value;
                        break;
                }
                return;
            }

            switch (_eConfigurationEntry)
            {
                case ConfigurationEntry.AlarmClassPriority:
                    // The value must be a boxed byte; a boxed int here would throw
                    // InvalidCastException on unboxing.
                    alarmClassObject.Priority = (byte)value;
                    break;
                case ConfigurationEntry.AlarmClassArchiving:
                    alarmClassObject.Archiving = (bool)value;
                    break;
                case ConfigurationEntry.AlarmClassAcknowledgeMethod:
                    alarmClassObject.AcknowledgeMethod = (AcknowledgeMethod)value;
                    break;
                case ConfigurationEntry.AlarmClassAcknowledgeSeparately:
                    alarmClassObject.AcknowledgeSeparately = (bool)value;
                    break;
            }
        }

        /// <summary>
        /// Only the subdirectory of a database-file storage can be assigned; all other entries are
        /// ignored.
        /// </summary>
        private void AssignValue(IDatabaseFileAlarmStorageObject alarmStorageObject, object value)
        {
            switch (_eConfigurationEntry)
            {
                case ConfigurationEntry.Subdirectory:
                    alarmStorageObject.SubDirectory = (string)value;
                    break;
            }
        }

        /// <summary>
        /// Maps a configuration entry to a latch variable number when its integer value lies in
        /// 1000–1999 inclusive; the number is the offset from 1000. Example: 1000 gives 0 and 1999
        /// gives 999, while 999 or 2000 return false and leave the out value at -1.
        /// </summary>
        private bool IsLatchVariable(ConfigurationEntry eConfigurationEntry, out int iWhichLatchVariable)
        {
            bool bIsLatchVariable = false;
            iWhichLatchVariable = -1;

            int iMin = 1000;
            int iMax = 1999;
            int iThis = (int)eConfigurationEntry;

            if (iMin <= iThis && iThis <= iMax)
            {
                bIsLatchVariable = true;
                iWhichLatchVariable = iThis - iMin;
            }

            return bIsLatchVariable;
        }
        #endregion
    }
}
