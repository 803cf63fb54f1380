// Written for this build: part of 116's own code that was not shipped: the base of the actions that change one value of an alarm of the table.
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>Sets a value of the row's alarm (and of the group's alarm of its id, where that is another object); undo sets the old value.</summary>
    internal abstract class AlarmValueAction<T> : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        readonly T _old;
        readonly T _new;
        readonly string _stWhat;

        protected AlarmValueAction(AlarmTreeTableNode node, int iCol, T oldValue, T newValue, string stWhat, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, model, listener)
        {
            _old = oldValue;
            _new = newValue;
            _stWhat = stWhat;
        }

        public string Description
        {
            get { return string.Format("{0}: {1} -> {2}", _stWhat, _old, _new); }
        }

        protected abstract void SetValue(IAlarm alarm, T value);

        object Set(T value)
        {
            IAlarm groupAlarm = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);
            SetValue(_node.Alarm, value);
            if (groupAlarm != null && groupAlarm != _node.Alarm)
                SetValue(groupAlarm, value);
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            return EditorPosition;
        }

        public object Undo() { return Set(_old); }

        public object Redo() { return Set(_new); }

        /// <summary>Both strings, and not the same (null and empty are the same).</summary>
        protected static bool Differ(string stOld, object value)
        {
            string stNew = value as string;
            return value is string && (stOld ?? string.Empty) != (stNew ?? string.Empty);
        }
    }

    internal sealed class ChangeAlarmDeactivationTreeTableNodeAction : AlarmValueAction<string>
    {
        ChangeAlarmDeactivationTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, stOld, stNew, Strings.AlarmTableDeactivation_Title, model, listener)
        {
        }

        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            if (node.Alarm == null || model.AlarmGroupObjectToModify == null || !Differ(node.Alarm.Deactivation, value))
                return null;
            return new ChangeAlarmDeactivationTreeTableNodeAction(node, iCol, node.Alarm.Deactivation, (string)value, model, listener);
        }

        protected override void SetValue(IAlarm alarm, string value) { alarm.Deactivation = value; }
    }

    internal sealed class ChangeAlarmMinPendingTimeTreeTableNodeAction : AlarmValueAction<string>
    {
        ChangeAlarmMinPendingTimeTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, stOld, stNew, Strings.AlarmTableMinPendingTime_Title, model, listener)
        {
        }

        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            if (node.Alarm == null || model.AlarmGroupObjectToModify == null || !Differ(node.Alarm.MinPendingTime, value))
                return null;
            return new ChangeAlarmMinPendingTimeTreeTableNodeAction(node, iCol, node.Alarm.MinPendingTime, (string)value, model, listener);
        }

        protected override void SetValue(IAlarm alarm, string value) { alarm.MinPendingTime = value; }
    }

    /// <summary>Latch variable n (from 1); alarms without more than two latch variables have only the first two.</summary>
    internal sealed class ChangeAlarmLatchVariableTreeTableNodeAction : AlarmValueAction<string>
    {
        readonly byte _byWhich;

        ChangeAlarmLatchVariableTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOld, string stNew, byte byWhich, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, stOld, stNew, string.Format(Strings.AlarmTableLatchVar_Title, byWhich), model, listener)
        {
            _byWhich = byWhich;
        }

        static string Get(IAlarm alarm, int nWhich)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
                return alarm3.GetLatchVariable(nWhich);
            return nWhich == 1 ? alarm.LatchVariable1 : nWhich == 2 ? alarm.LatchVariable2 : null;
        }

        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, byte byWhich, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            if (node.Alarm == null || model.AlarmGroupObjectToModify == null)
                return null;
            IAlarm3 alarm3 = node.Alarm as IAlarm3;
            int nCount = alarm3 == null ? 2 : alarm3.CountLatchVariables;
            if (byWhich < 1 || byWhich > nCount)
                return null;
            string stOld = Get(node.Alarm, byWhich);
            if (!Differ(stOld, value))
                return null;
            return new ChangeAlarmLatchVariableTreeTableNodeAction(node, iCol, stOld, (string)value, byWhich, model, listener);
        }

        protected override void SetValue(IAlarm alarm, string value)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
                alarm3.SetLatchVariable(_byWhich, value);
            else if (_byWhich == 1)
                alarm.LatchVariable1 = value;
            else
                alarm.LatchVariable2 = value;
        }
    }

    /// <summary>The higher priority alarm (the value is the chosen alarm; null: none).</summary>
    internal sealed class ChangeHigherPrioAlarmTreeTableNodeAction : AlarmValueAction<string>
    {
        ChangeHigherPrioAlarmTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, stOld, stNew, Strings.AlarmTableHigherPrioAlarm_Title, model, listener)
        {
        }

        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            if (node.Alarm == null || model.AlarmGroupObjectToModify == null)
                return null;
            IAlarm higher = value as IAlarm;
            string stNew = higher == null ? (value as string) : higher.ID;
            if ((node.Alarm.HigherPrioAlarm ?? string.Empty) == (stNew ?? string.Empty) || stNew == node.Alarm.ID)
                return null;
            return new ChangeHigherPrioAlarmTreeTableNodeAction(node, iCol, node.Alarm.HigherPrioAlarm, stNew, model, listener);
        }

        protected override void SetValue(IAlarm alarm, string value) { alarm.HigherPrioAlarm = value; }
    }
}
