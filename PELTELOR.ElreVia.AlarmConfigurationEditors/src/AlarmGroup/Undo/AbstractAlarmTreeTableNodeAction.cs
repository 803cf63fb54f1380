// Written for this build: part of 116's own code that was not shipped: the base of the actions on one row of the alarm table.
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo
{
    internal abstract class AbstractAlarmTreeTableNodeAction : Actions.AbstractAction
    {
        protected readonly AlarmTreeTableNode _node;
        protected readonly int _iCol;

        protected AbstractAlarmTreeTableNodeAction(AlarmTreeTableNode node, int iCol, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            _node = node;
            _iCol = iCol;
        }

        /// <summary>The cell of the row (by its alarm's id) and column.</summary>
        protected EditorPosition EditorPosition
        {
            get
            {
                string stID = _node.Alarm == null ? string.Empty : _node.Alarm.ID ?? string.Empty;
                return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarm, stID.GetHashCode(), (byte)_iCol);
            }
        }
    }
}
