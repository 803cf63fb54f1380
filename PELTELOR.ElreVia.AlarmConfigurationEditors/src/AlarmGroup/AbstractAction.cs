// Written for this build: part of 116's own code that was not shipped: the base of the alarm group editor's undoable actions.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions
{
    internal abstract class AbstractAction
    {
        protected IAlarmGroupObjectModel _alarmGroupObjectModel;
        protected IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener;

        protected AbstractAction(IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            _alarmGroupObjectModel = alarmGroupObjectModel;
            _alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        /// <summary>The id generator knows the numeric ids the group's alarms have now.</summary>
        protected void UpdateAlarmIDGenerator()
        {
            IUniqueIdGenerator generator = _alarmGroupObjectModel.AlarmIDGenerator;
            generator.Reset();
            long[] ids = _alarmGroupObjectModel.AlreadyUsedAlarmIDs;
            if (ids != null)
                foreach (long id in ids)
                    generator.Use(id);
        }

        /// <summary>Builds the table of the group's alarms anew (after its columns changed).</summary>
        protected void RebuildTable()
        {
            AlarmGroupObjectEditorController controller = _alarmGroupObjectModel as AlarmGroupObjectEditorController;
            if (controller != null)
                controller.CreateAlarmsTableModel(_alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms);
        }
    }
}
