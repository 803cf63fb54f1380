/*
 * Declares the model behind the alarm group editor: an object to modify and one to read, the alarm
 * table and the chosen text list. It also provides alarm ID generation with the IDs already in
 * use, the storage and class choices, and settable counts of latch variables and messages.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;

    internal interface IAlarmGroupObjectModel
    {
        IAlarmGroupObject AlarmGroupObjectToModify { get; }
        IAlarmGroupObject AlarmGroupObjectToRead { get; }

        AlarmTreeTableModel AlarmTreeTableModel { get; }

        ITextListAdapter TextListAdapter { get; set; }

        void SelectedAlarmsChanged(int[] selection);

        IUniqueIdGenerator AlarmIDGenerator { get; }
        long[] AlreadyUsedAlarmIDs { get; }

        IAlarmStorageObject[] AlarmStorageObjects { get; }
        IAlarmClassObject[] AlarmClasses { get; }

        int CountLatchVariables { get; set; }
        int CountMessages { get; set; }
 
        /// <summary>
        /// Declared as a pair for detaching from and reattaching to text list change events.
        /// </summary>
        void DetachFromTextlistChangedEvent();
        void AttachToTextlistChangedEvent();
    }
}
