// Written for this build: part of 116's own code that was not shipped: a new alarm made in the empty row at the end of the table.
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>
    /// The row's new alarm: a new numeric id (one the text list has no row of), the observation chosen (digital for
    /// details typed in), the group's first alarm class, as many messages and latch variables as the group's alarms,
    /// and a text list row per message. Undo takes it out of the group and the list again.
    /// </summary>
    internal sealed class AddAlarmTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        readonly IAlarm _alarm;

        internal AddAlarmTreeTableNodeAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, model, listener)
        {
            _alarm = APEnvironment.CreateAlarm();
            string stID = string.Empty + model.AlarmIDGenerator.GetNext(true);
            while (model.TextListAdapter.ContainsId(stID) || model.AlarmGroupObjectToRead.GetAlarm(stID) != null)
                stID = string.Empty + model.AlarmIDGenerator.GetNext(true);
            _alarm.ID = stID;
            IObservationType observation = value as IObservationType;
            if (observation == null)
                observation = ChangeAlarmDetailTreeTableNodeAction.DigitalObservation;
            _alarm.ObservationType = observation == null ? null : observation.NewInstance;
            IAlarmClassObject[] alarmClasses = model.AlarmClasses;
            if (alarmClasses != null && alarmClasses.Length > 0)
                _alarm.SetAlarmClass(alarmClasses[0]);
            IAlarm3 alarm3 = _alarm as IAlarm3;
            if (alarm3 != null)
            {
                while (alarm3.CountLatchVariables < model.CountLatchVariables)
                    alarm3.AddLatchVariable();
                while (alarm3.CountMessages < model.CountMessages)
                {
                    alarm3.AddMessage();
                    alarm3.SetMessageID(alarm3.CountMessages, Utils.GetAdditionalTextID(_alarm, alarm3.CountMessages));
                }
            }
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeAlarmIDTreeTableNodeAction_Description, string.Empty, _alarm.ID); }
        }

        string[] MessageIDs
        {
            get
            {
                IAlarm3 alarm3 = _alarm as IAlarm3;
                int nCount = alarm3 == null ? 1 : alarm3.CountMessages;
                var ids = new string[nCount];
                for (int i = 1; i <= nCount; i++)
                    ids[i - 1] = alarm3 == null ? _alarm.ID : alarm3.GetMessageID(i);
                return ids;
            }
        }

        public object Redo()
        {
            _alarmGroupObjectModel.AlarmGroupObjectToModify.AddAlarm(_alarm);
            _node.Alarm = _alarm;
            try
            {
                foreach (string stID in MessageIDs)
                    _alarmGroupObjectModel.TextListAdapter.AddId(stID);
            }
            catch (NonEditableTextListException)
            {
            }
            UpdateAlarmIDGenerator();
            AlarmTreeTableModel table = _alarmGroupObjectModel.AlarmTreeTableModel;
            if (table.Sentinel.GetIndex(_node) < 0)
                RebuildTable();
            else
                table.RaiseChanged(_node);
            return EditorPosition;
        }

        public object Undo()
        {
            _alarmGroupObjectModel.AlarmGroupObjectToModify.RemoveAlarm(_alarm);
            try
            {
                foreach (string stID in MessageIDs)
                    _alarmGroupObjectModel.TextListAdapter.RemoveId(stID);
            }
            catch (NonEditableTextListException)
            {
            }
            _node.Alarm = null;
            UpdateAlarmIDGenerator();
            RebuildTable();
            return EditorPosition.Default;
        }
    }
}
