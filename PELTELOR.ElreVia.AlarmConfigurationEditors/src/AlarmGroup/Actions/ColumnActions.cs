// Written for this build: part of 116's own code that was not shipped: the undoable actions that add or remove a latch variable or message column (on all alarms of the group).
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions
{
    /// <summary>Each alarm gets one more latch variable (the last, empty).</summary>
    internal sealed class AddLatchVariableAction : AbstractAction, IUndoableAction
    {
        internal AddLatchVariableAction(IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(model, listener)
        {
        }

        public string Description
        {
            get { return Strings.AddLatchVarColumnCommandName; }
        }

        public object Redo()
        {
            foreach (IAlarm3 alarm in Alarms3)
                alarm.AddLatchVariable();
            _alarmGroupObjectModel.CountLatchVariables++;
            RebuildTable();
            return EditorPosition.Default;
        }

        public object Undo()
        {
            foreach (IAlarm3 alarm in Alarms3)
                alarm.RemoveLatchVariable(alarm.CountLatchVariables);
            _alarmGroupObjectModel.CountLatchVariables--;
            RebuildTable();
            return EditorPosition.Default;
        }

        IEnumerable<IAlarm3> Alarms3
        {
            get
            {
                foreach (IAlarm alarm in _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms)
                    if (alarm is IAlarm3)
                        yield return (IAlarm3)alarm;
            }
        }
    }

    /// <summary>Each alarm loses the latch variable of the index (from 3); undo gives each its value back.</summary>
    internal sealed class RemoveLatchVariableAction : AbstractAction, IUndoableAction
    {
        readonly int _nWhich;
        readonly Dictionary<IAlarm3, string> _removedValues = new Dictionary<IAlarm3, string>();

        internal RemoveLatchVariableAction(IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener, int nWhich)
            : base(model, listener)
        {
            _nWhich = nWhich;
        }

        public string Description
        {
            get { return Strings.RemoveLatchVarColumnCommandName; }
        }

        public object Redo()
        {
            _removedValues.Clear();
            foreach (IAlarm alarm in _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms)
            {
                IAlarm3 alarm3 = alarm as IAlarm3;
                if (alarm3 == null || alarm3.CountLatchVariables < _nWhich)
                    continue;
                _removedValues.Add(alarm3, alarm3.GetLatchVariable(_nWhich));
                alarm3.RemoveLatchVariable(_nWhich);
            }
            _alarmGroupObjectModel.CountLatchVariables--;
            RebuildTable();
            return EditorPosition.Default;
        }

        public object Undo()
        {
            foreach (KeyValuePair<IAlarm3, string> removed in _removedValues)
            {
                IAlarm3 alarm3 = removed.Key;
                alarm3.AddLatchVariable();
                for (int i = alarm3.CountLatchVariables; i > _nWhich; i--)
                    alarm3.SetLatchVariable(i, alarm3.GetLatchVariable(i - 1));
                alarm3.SetLatchVariable(_nWhich, removed.Value);
            }
            _alarmGroupObjectModel.CountLatchVariables++;
            RebuildTable();
            return EditorPosition.Default;
        }
    }

    /// <summary>Each alarm gets one more message (the last); its text list id is made from the alarm's and added to the list.</summary>
    internal sealed class AddMessageAction : AbstractAction, IUndoableAction
    {
        internal AddMessageAction(IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(model, listener)
        {
        }

        public string Description
        {
            get { return Strings.AddMessageColumnCommandName; }
        }

        public object Redo()
        {
            foreach (IAlarm alarm in _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms)
            {
                IAlarm3 alarm3 = alarm as IAlarm3;
                if (alarm3 == null)
                    continue;
                alarm3.AddMessage();
                string stID = Utils.GetAdditionalTextID(alarm, alarm3.CountMessages);
                alarm3.SetMessageID(alarm3.CountMessages, stID);
                if (_alarmGroupObjectModel.TextListAdapter.Available)
                    _alarmGroupObjectModel.TextListAdapter.AddId(stID);
            }
            _alarmGroupObjectModel.CountMessages++;
            RebuildTable();
            return EditorPosition.Default;
        }

        public object Undo()
        {
            foreach (IAlarm alarm in _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms)
            {
                IAlarm3 alarm3 = alarm as IAlarm3;
                if (alarm3 == null || alarm3.CountMessages < 2)
                    continue;
                string stID = alarm3.GetMessageID(alarm3.CountMessages);
                alarm3.RemoveMessage(alarm3.CountMessages);
                if (_alarmGroupObjectModel.TextListAdapter.Available)
                    _alarmGroupObjectModel.TextListAdapter.RemoveId(stID);
            }
            _alarmGroupObjectModel.CountMessages--;
            RebuildTable();
            return EditorPosition.Default;
        }
    }

    /// <summary>Each alarm loses the message of the index (from 2) and the list its text; undo gives both back.</summary>
    internal sealed class RemoveMessageAction : AbstractAction, IUndoableAction
    {
        readonly int _nWhich;
        readonly Dictionary<IAlarm3, KeyValuePair<string, string>> _removed = new Dictionary<IAlarm3, KeyValuePair<string, string>>();

        internal RemoveMessageAction(IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener, int nWhich)
            : base(model, listener)
        {
            _nWhich = nWhich;
        }

        public string Description
        {
            get { return Strings.RemoveMessageColumnCommandName; }
        }

        public object Redo()
        {
            _removed.Clear();
            foreach (IAlarm alarm in _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms)
            {
                IAlarm3 alarm3 = alarm as IAlarm3;
                if (alarm3 == null || alarm3.CountMessages < _nWhich)
                    continue;
                string stID = alarm3.GetMessageID(_nWhich);
                string stText = _alarmGroupObjectModel.TextListAdapter.GetText(stID).Default;
                _removed.Add(alarm3, new KeyValuePair<string, string>(stID, stText));
                alarm3.RemoveMessage(_nWhich);
                if (_alarmGroupObjectModel.TextListAdapter.Available)
                    _alarmGroupObjectModel.TextListAdapter.RemoveId(stID);
            }
            _alarmGroupObjectModel.CountMessages--;
            RebuildTable();
            return EditorPosition.Default;
        }

        public object Undo()
        {
            foreach (KeyValuePair<IAlarm3, KeyValuePair<string, string>> removed in _removed)
            {
                IAlarm3 alarm3 = removed.Key;
                alarm3.AddMessage();
                for (int i = alarm3.CountMessages; i > _nWhich; i--)
                    alarm3.SetMessageID(i, alarm3.GetMessageID(i - 1));
                alarm3.SetMessageID(_nWhich, removed.Value.Key);
                if (_alarmGroupObjectModel.TextListAdapter.Available && removed.Value.Value != null)
                    _alarmGroupObjectModel.TextListAdapter.SetText(removed.Value.Key, removed.Value.Value);
            }
            _alarmGroupObjectModel.CountMessages++;
            RebuildTable();
            return EditorPosition.Default;
        }
    }
}
