using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>
    /// Represents an undoable action that changes the alarm class of an alarm in the tree table.
    /// </summary>
    internal sealed class ChangeAlarmClassTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        #region fields and constructors

        private IAlarmClassObject _newAlarmClass;
        private IAlarmClassObject _oldAlarmClass;

        #region methods

        /// <summary>
        /// Checks whether the new alarm class is valid and applies it to the table node and the alarm within its alarm group object.
        /// </summary>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="iCol">Row index value.</param>
        /// <param name="value">The value for the table cell.</param>
        /// <param name="alarmGroupObjectModel">The model contains the alarm, its textlist and alarm classes.</param>
        /// <param name="alarmGroupObjectEditorModelListener">As part of the model it receives information about relevant table cell information other than the alarm message.</param>
        /// <returns>The undo/redo action to changed the alarm class.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;
            IAlarmClassObject oldAlarmClass = null;
            IAlarmClassObject newAlarmClass = value as IAlarmClassObject;
            if (newAlarmClass != null)
            {
                if (alarmGroupObjectModel.AlarmGroupObjectToModify != null)
                {
                    try
                    {
                        // A class that cannot be found is treated as no class, so Undo would clear
                        // the class.
                        oldAlarmClass = node.Alarm.GetAlarmClass(alarmGroupObjectModel.AlarmGroupObjectToModify.MetaObject.ProjectHandle);
                    }
                    catch (AlarmClassNotFoundException)
                    {
                    }
                    // Selecting the current class creates no action.
                    if (newAlarmClass.Equals(oldAlarmClass))
                    {
                        return null;
                    }
                    if (alarmGroupObjectModel.AlarmGroupObjectToModify != null)
                    {
                        action = new ChangeAlarmClassTreeTableNodeAction(node, iCol, oldAlarmClass, newAlarmClass,
                                                                         alarmGroupObjectModel,
                                                                         alarmGroupObjectEditorModelListener);
                    }
                }
            }
            return action;
        }

        /// <summary>
        /// The constructor creates an instance of the undoable action which changes the AlarmClass within the alarmgroupobject in alarmGroupObjecModel.
        /// </summary>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="iCol">Row index value.</param>
        /// <param name="oldAlarmClass">The alarm class which has been assigned to the object before calling this method.</param>
        /// <param name="newAlarmClass">The value that has been assigned to the table cell.</param>
        /// <param name="alarmGroupObjectModel">The model contains the alarm, its textlist and alarm classes.</param>
        /// <param name="alarmGroupObjectEditorModelListener">As part of the model it receives information about relevant table cell information other than the alarm message.</param>
        private ChangeAlarmClassTreeTableNodeAction(AlarmTreeTableNode node, int iCol, IAlarmClassObject oldAlarmClass, IAlarmClassObject newAlarmClass, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            _newAlarmClass = newAlarmClass;
            _oldAlarmClass = oldAlarmClass;
        }

        #endregion
        #endregion

        #region implementation of IUndoableAction

        #region properties

        /// <summary>
        /// The text description of this undo/redo action.
        /// </summary>
        public string Description
        {
            get
            {
                string stOldAlarmClassName = "(none)";
                string stNewAlarmClassName = "(none)";
                if (_oldAlarmClass != null)
                {
                    stOldAlarmClassName = _oldAlarmClass.MetaObject.Name;
                }
                if (_newAlarmClass != null)
                {
                    stNewAlarmClassName = _newAlarmClass.MetaObject.Name;
                }
                return string.Format(Strings.ChangeAlarmClassTreeTableNodeAction_Description, stOldAlarmClassName, stNewAlarmClassName);
            }
        }


        #endregion

        #region methods

        /// <summary>
        /// Undo the previous action.
        /// </summary>
        /// <returns>The affected editor position for selecting the changed row.</returns>
        public object Undo()
        {
            return SetAlarmClass(_oldAlarmClass);
        }

        /// <summary>
        /// Redo the undone action.
        /// </summary>
        /// <returns>The editor position for re-selecting the changed row and column.</returns>
        public object Redo()
        {
            return SetAlarmClass(_newAlarmClass);
        }
        #endregion

        #endregion

        /// <summary>
        /// Converts the alarm class in the table node alarm model to the specified value.
        /// </summary>
        /// <remarks>
        /// It also sets the same class to the corresponding alarm within the alarm group object in the <see cref="_alarmGroupObjectModel">model</see>.
        /// </remarks>
        /// <param name="alarmClass">The alarm class that is to be assigned.</param>
        /// <returns>The editor position, which is later used to select the changed row of the alarm. May be NULL if the previous alarm class was NULL and there is none to be selected at this position.</returns>
        private EditorPosition SetAlarmClass(IAlarmClassObject alarmClass)
        {
            _node.Alarm.SetAlarmClass(alarmClass);
            IAlarmGroupObject alarmGroupObjectToModify = _alarmGroupObjectModel.AlarmGroupObjectToModify;
            // The group object alarm is looked up by the node's ID, so this relies on the IDs of
            // the node and the stored alarm matching.
            alarmGroupObjectToModify.GetAlarm(_node.Alarm.ID).SetAlarmClass(alarmClass );
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            // A storage is only needed when the new class archives; clearing the class or using a
            // non-archiving class leaves the storage alone.
            if (alarmClass != null && alarmClass.Archiving)
            {
                IAlarmStorageObject alarmStorageObject = null;
                try
                {
                    alarmStorageObject = alarmGroupObjectToModify.GetAlarmStorage(alarmGroupObjectToModify.MetaObject.ProjectHandle);
                }
                catch (AlarmStorageNotFoundException)
                {
                }
                // The listener is told only when the group object had no storage, and it may
                // receive null if none is available.
                if ( alarmStorageObject == null)
                {
                    // use default storage if exist
                    IAlarmStorageObject[] allAlarmStorages = _alarmGroupObjectModel.AlarmStorageObjects;
                    if (allAlarmStorages != null)
                    {
                        // The loop does not stop at the first storage, so the last non-null
                        // storage in the array is the one chosen.
                        for (int i = 0; i < allAlarmStorages.Length; i++)
                        {
                            if (allAlarmStorages[i] != null)
                            {
                                alarmStorageObject = allAlarmStorages[i];
                            }
                        }
                    }
                    _alarmGroupObjectEditorModelListener.StorageObjectChanged(alarmStorageObject);
                }
            }
            return EditorPosition;
        }
    }
}
