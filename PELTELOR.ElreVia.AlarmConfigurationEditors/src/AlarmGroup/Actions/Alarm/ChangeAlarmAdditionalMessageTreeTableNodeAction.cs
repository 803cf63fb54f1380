// Written for this build: part of 116's own code that was not shipped: the text of an additional message of an alarm.
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>Sets the default text of message n (from 2) in the group's text list; undo sets the old text (or removes the row it added).</summary>
    internal sealed class ChangeAlarmAdditionalMessageTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        readonly string _stID;
        readonly string _stOld;
        readonly string _stNew;
        readonly bool _bCreated;

        ChangeAlarmAdditionalMessageTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stID, string stOld, string stNew, bool bCreated, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, model, listener)
        {
            _stID = stID;
            _stOld = stOld;
            _stNew = stNew;
            _bCreated = bCreated;
        }

        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, int iWhichMessage, object value, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            IAlarm3 alarm3 = node.Alarm as IAlarm3;
            ITextListRowAdapter row = value as ITextListRowAdapter;
            if (alarm3 == null || row == null || iWhichMessage < 2 || iWhichMessage > alarm3.CountMessages || model.AlarmGroupObjectToModify == null)
                return null;
            string stID = alarm3.GetMessageID(iWhichMessage);
            if (string.IsNullOrEmpty(stID))
                return null;
            ITextListRowAdapter current = model.TextListAdapter.GetText(stID);
            if ((current.Default ?? string.Empty) == (row.Default ?? string.Empty) && current.State != TextListRowState.NotExisting)
                return null;
            return new ChangeAlarmAdditionalMessageTreeTableNodeAction(node, iCol, stID, current.Default, row.Default, current.State == TextListRowState.NotExisting, model, listener);
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeAlarmMessageTreeTableNodeAction_Description, _stOld ?? string.Empty, _stNew); }
        }

        public object Undo()
        {
            try
            {
                if (_bCreated)
                    _alarmGroupObjectModel.TextListAdapter.RemoveId(_stID);
                else
                    _alarmGroupObjectModel.TextListAdapter.SetText(_stID, _stOld);
                _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            }
            catch (NonEditableTextListException)
            {
            }
            return EditorPosition;
        }

        public object Redo()
        {
            try
            {
                _alarmGroupObjectModel.TextListAdapter.SetText(_stID, _stNew);
                _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            }
            catch (NonEditableTextListException)
            {
            }
            return EditorPosition;
        }
    }
}
