// Written for this build: part of 116's own code that was not shipped: the import of alarms as one undoable action.
using System.IO;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions
{
    /// <summary>
    /// The group's alarms are replaced by the imported ones and the imported texts are merged into the group's text
    /// list; undo brings back the alarms and the text list as they were.
    /// </summary>
    internal sealed class ImportAlarmsAction : AbstractAction, IUndoableAction
    {
        readonly IAlarm[] _currentAlarms;
        readonly IAlarm[] _newAlarms;
        readonly string _stCurrentTextListContent;
        readonly string _stNewTextListContent;
        readonly AlarmGroupObjectEditorController _controller;

        internal ImportAlarmsAction(IAlarm[] currentAlarms, IAlarm[] newAlarms, string stCurrentTextListContent, string stNewTextListContent, AlarmGroupObjectEditorController controller, IAlarmGroupObjectEditorModelListener listener)
            : base(controller, listener)
        {
            _currentAlarms = currentAlarms ?? new IAlarm[0];
            _newAlarms = newAlarms ?? new IAlarm[0];
            _stCurrentTextListContent = stCurrentTextListContent;
            _stNewTextListContent = stNewTextListContent;
            _controller = controller;
        }

        public string Description
        {
            get { return Strings.ImportAlarmsCommandName; }
        }

        object Apply(IAlarm[] alarms, string stTextListContent, bool bMerge)
        {
            IAlarmGroupObject group = _controller.AlarmGroupObjectToModify;
            foreach (IAlarm alarm in group.Alarms)
                group.RemoveAlarm(alarm);
            foreach (IAlarm alarm in alarms)
                group.AddAlarm(alarm);

            ITextListObject3 textList = _controller.TextListObjectToModify as ITextListObject3;
            if (textList != null && stTextListContent != null)
            {
                if (bMerge)
                    textList.Merge(new StringReader(stTextListContent));
                else
                    textList.Load(new StringReader(stTextListContent));
                if (textList.MetaObject != null)
                    APEnvironment.ObjectMgr.SetObject(textList.MetaObject, true, null);
            }
            UpdateAlarmIDGenerator();
            _controller.CreateAlarmsTableModel(group.Alarms);
            return EditorPosition.Default;
        }

        public object Redo() { return Apply(_newAlarms, _stNewTextListContent, true); }

        public object Undo() { return Apply(_currentAlarms, _stCurrentTextListContent, false); }
    }
}
