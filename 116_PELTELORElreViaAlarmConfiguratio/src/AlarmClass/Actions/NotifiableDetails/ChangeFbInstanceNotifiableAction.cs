/*
 * Records a change of the function block instance on one notification action row so it can be
 * undone and redone. The constructor stores the new instance, additional parameter structure and
 * structure components. When the row's executable is a call notifiable, it also takes the current
 * values, cloning each old structure component. Undo and Redo both go through the same setter,
 * passing the old or the new set of three values. The setter writes them into the tree node's
 * action and into the action at the same row of the object being modified. It then raises a change
 * on the node and pushes the instance, the structure and the component table to the editor
 * listener.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails
{
    using System;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;

    internal sealed class ChangeFbInstanceNotifiableAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        #region fields
        /// <summary>
        /// The old values are captured only in the constructor and only when the row's executable
        /// is a call notifiable; otherwise they keep their default null.
        /// </summary>
        private string _stOldFbInstance;
        private string _stOldAdditionalParameterStructure;
        /// <summary>
        /// Holds what Clone returned for each component at construction, not the executable's own
        /// elements. It is null when the executable had no component array, and a later Undo then
        /// writes null back.
        /// </summary>
        private IStructureComponentAssignment[] _oldStructureComponents;

        private string _stNewFbInstance;
        private string _stNewAdditionalParameterStructure;
        /// <summary>
        /// The array given to the constructor, kept by reference and assigned as is to both
        /// executables on Redo.
        /// </summary>
        private IStructureComponentAssignment[] _newStructureComponents;
        #endregion

        #region constructors
        internal ChangeFbInstanceNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stFbInstance, string stNewAdditionalParameterStructure, IStructureComponentAssignment[] newStructureComponents,
            IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
            : base(node, iRow, 0, stFbInstance, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            // The old values are read from the action at iRow of the object being modified, not
            // from the tree node's action.
            IAlarmNotificationAction action = alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[iRow];
            _stNewFbInstance = stFbInstance;
            _stNewAdditionalParameterStructure = stNewAdditionalParameterStructure;

            _newStructureComponents = newStructureComponents;

            if (action.Executable is ICallNotifiable)
            {
                // Undo and Redo only write values when this is set. For any other executable type
                // they change nothing but still return the function block instance position.
                _bUndoRedoPossible = true;

                ICallNotifiable callNotifiableAction = (ICallNotifiable)action.Executable;
                _stOldFbInstance = callNotifiableAction.FunctionblockInstance;
                _stOldAdditionalParameterStructure = callNotifiableAction.AdditionalParameterStructure;

                if (callNotifiableAction.StructureComponents != null)
                {
                    int iLength = callNotifiableAction.StructureComponents.Length;
                    _oldStructureComponents = new IStructureComponentAssignment[iLength];
                    for (int i = 0; i < iLength; i++)
                    {
                        // Each element must implement ICloneable, or this cast throws
                        // InvalidCastException.
                        _oldStructureComponents[i] = (IStructureComponentAssignment)((ICloneable)callNotifiableAction.StructureComponents[i]).Clone();
                    }
                }
            }
        }
        #endregion

        #region IUndoableAction implementation
        public string Description
        {
            get
            {
                // String.Format renders a null argument as empty text, so the description still
                // builds when no old instance was captured.
                return String.Format(Strings.ChangeFunctionblockAction_Description, _stOldFbInstance, _stNewFbInstance);
            }
        }

        /// <summary>
        /// Undo and Redo differ only in which stored set of three values they pass; both return
        /// whatever the setter returns.
        /// </summary>
        public object Undo()
        {
            return this.SetFbInstance(_stOldFbInstance, _stOldAdditionalParameterStructure, _oldStructureComponents);
        }

        public object Redo()
        {
            return this.SetFbInstance(_stNewFbInstance, _stNewAdditionalParameterStructure, _newStructureComponents);
        }
        #endregion

        #region internal helpers
        private EditorPosition SetFbInstance(string stFbInstance, string stAdditionalParameterStructure, IStructureComponentAssignment[] structureComponents)
        {
            if (_bUndoRedoPossible)
            {
                // Both the action behind the tree node and the action at the same row of the
                // modified object receive identical values.
                IAlarmNotificationAction action = _node.AlarmNotificationAction;
                IAlarmNotificationAction actionModified = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                SetFbInstance(action.Executable, stFbInstance, stAdditionalParameterStructure, structureComponents);
                SetFbInstance(actionModified.Executable, stFbInstance, stAdditionalParameterStructure, structureComponents);

                // Notifications follow both writes, so the node refresh and the listener's field
                // updates see the final values. The component table is reloaded before it is
                // handed to the listener.
                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                _alarmClassObjectEditorModelListener.FunctionblockInstanceChanged(stFbInstance);
                _alarmClassObjectEditorModelListener.AdditionalParameterStructureChanged(stAdditionalParameterStructure);

                _alarmClassObjectModel.AdditionalParameterStructureTreeTableModel.SetStructureComponentAssignments(structureComponents);
                _alarmClassObjectEditorModelListener.SetTableModel(_alarmClassObjectModel.AdditionalParameterStructureTreeTableModel);
            }

            // This is returned whether or not anything was written.
            return EditorPosition.FunctionblockInstance;
        }

        private void SetFbInstance(IAlarmNotifiable alarmNotifiable, string stFbInstance, string stAdditionalParameterStructure, IStructureComponentAssignment[] structureComponents)
        {
            // Any other notifiable type is left untouched, so this overload does nothing for it.
            if (alarmNotifiable is ICallNotifiable)
            {
                ICallNotifiable callNotifiable = (ICallNotifiable)alarmNotifiable;
                callNotifiable.FunctionblockInstance = stFbInstance;
                callNotifiable.AdditionalParameterStructure = stAdditionalParameterStructure;
                callNotifiable.StructureComponents = structureComponents;
            }
        }
        #endregion
    }
}
