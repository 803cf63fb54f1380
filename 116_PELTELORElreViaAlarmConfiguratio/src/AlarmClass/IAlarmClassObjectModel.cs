/*
 * Declares the model that the alarm class editor and its undoable actions work on: the object
 * under edit, three table models, the current selection and an entry point for running undoable
 * actions.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.OnlineObjects;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;

    internal interface IAlarmClassObjectModel
    {
        /// <summary>
        /// Undoable actions index its NotificationActions by row to read and write the action shown
        /// in that table row.
        /// </summary>
        IAlarmClassObject AlarmClassObjectToModify { get; }

        AlarmNotificationTreeTableModel AlarmNotificationTreeTableModel { get; }
        DisplayOptionsTreeTableModel DisplayOptionsTreeTableModel { get; }
        AdditionalParameterStructureTreeTableModel AdditionalParameterStructureTreeTableModel { get; }

        void SetTableModels(AlarmNotificationTreeTableModel alarmNotificationTreeTableModel, DisplayOptionsTreeTableModel displayOptionsTreeTableModel);

        void HandleAlarmNotifableChanged(IAlarmNotifiable alarmNotifiable);

        void SelectedNotificationActionsChanged(int[] selection);

        IAlarmNotifiable SelectedAlarmNotifiable { get; }

        /// <summary>
        /// Returns the component assignments and the structure name for the given instance and row
        /// through the two out parameters.
        /// </summary>
        void ShowParameterStructure(ICallNotifiable callNotifiable, string stFunctionblockInstance, int iRow, out IStructureComponentAssignment[] structureComponentAssignments, out string stAdditionalParameterStructure);

        void ExecuteUndoableAction(IUndoableAction undoableAction);
    }
}
