/*
 * Declares the callbacks an alarm class editor model uses to drive its view, on top of the shared
 * enable, focus and selection callbacks. They cover input assistant setup for variable and call
 * notifiables, class settings such as priority and acknowledgement, three table models, batched
 * table updates and the detail field values. An undoable function block instance change, for
 * example, calls FunctionblockInstanceChanged, then AdditionalParameterStructureChanged, then
 * SetTableModel with the additional parameter structure table.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    using System;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;

    internal interface IAlarmClassObjectEditorModelListener : IAlarmObjectEditorModelListener
    {
        /// <summary>
        /// Variable notifiables get separate category sets for the left and right value plus
        /// intellisense categories; the call notifiable variant below takes a single input
        /// assistant set.
        /// </summary>
        void InitializeIntellisenseVariableNotifiable(int iProjectHandle, Guid applObjectGuid, 
            IInputAssistantCategory[] inputAssistantCategoriesLValue, IInputAssistantCategory[] inputAssistantCategoriesRValue,
            IInputAssistantCategory[] intellisenseCategories);

        void InitializeIntellisenseCallNotifiable(int iProjectHandle, Guid applObjectGuid, 
            IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);

        void PriorityChanged(byte byPriority);
        void ArchivingChanged(bool bArchiving);

        void SetFocus(EditorPosition position);
        void FocusCell(int iRow, int iCol);

        void SetAcknowledgeMethods(AcknowledgeMethod[] acknowledgeMethods);
        void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod);

        void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately);

        /// <summary>
        /// SetTableModel is overloaded by table model type, so the argument's static type selects
        /// which table receives the model.
        /// </summary>
        void SetTableModel(AlarmNotificationTreeTableModel tableModel);

        void SelectAll();

        void SetTableModel(DisplayOptionsTreeTableModel tableModel);

        /// <summary>
        /// BeginUpdate and EndUpdate are declared as a pair for the same notification table model.
        /// </summary>
        void BeginUpdate(AlarmNotificationTreeTableModel tableModel);
        void EndUpdate(AlarmNotificationTreeTableModel tableModel);

        /// <summary>
        /// The SubObject value selects which detail view to show for the given notifiable.
        /// </summary>
        void ActivateDetailView(SubObject detailView, IAlarmNotifiable alarmNotifiable);

        void ShowWaitCursor(bool bWaitCursor);

        void LValueChanged(string stLValue);
        void RValueChanged(string stRValue);
        void MessageChanged(string stMessage);
        void ExecutableChanged(string stExecutable);
        void ParametersChanged(string stParameters);
        void FunctionblockInstanceChanged(string stFunctionblockInstance);
        void AdditionalParameterStructureChanged(string stStructure);

        void SetTableModel(AdditionalParameterStructureTreeTableModel tableModel);
        void SetAdditionalParameterStructureError(string stErrorMsg);
    }

    /// <summary>
    /// A separate type from the SubObject in the alarm group namespace; SubObjectUndefined has the
    /// value 0.
    /// </summary>
    public enum SubObject
    {
        SubObjectUndefined,
        MessageNotifiable,
        VariableNotifiable,
        ExecuteNotifiable,
        CallNotifiable
    }
}
