/*
 * Declares the callbacks an alarm group editor model uses to drive its view, extending the shared
 * listener. They cover input assistant setup for the deactivation field and three observation
 * kinds, focus, and the alarm table with batched updates. They also cover text list and storage
 * object choices and the fields of the selected observation. Expression and area observations each
 * get their own SetSupportedOperators overload, and every field callback for them names the
 * ObservationType it concerns.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    using System;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;

    internal interface IAlarmGroupObjectEditorModelListener : IAlarmObjectEditorModelListener
    {
        /// <summary>
        /// Each setup method takes the project handle and the application object Guid, with
        /// separate input assistant and intellisense category sets.
        /// </summary>
        void InitializeIntellisenseDeactivationAlarmGroup(int iProjectHandle, Guid applObjectGuid, 
            IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);

        void InitializeIntellisenseDigitalObservation(int iProjectHandle, Guid applObjectGuid,
            IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);

        void InitializeIntellisenseNumericObservation(int iProjectHandle, Guid applObjectGuid,
            IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);

        void InitializeIntellisenseAnyTypeObservation(int iProjectHandle, Guid applObjectGuid,
            IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);
        
        void DeactivationChanged(string stDeactivation);

        void SetFocus(EditorPosition position);
        void FocusCell(int iRow, int iCol);

        void SetTableModel(AlarmTreeTableModel tableModel);

        void SelectAll();

        /// <summary>
        /// Uses this namespace's SubObject to choose the observation detail view.
        /// </summary>
        void ActivateDetailView(SubObject detailView, IObservationType observationType);

        /// <summary>
        /// The plural form receives all adapters and the singular form a single one.
        /// </summary>
        void SetTextListNames(ITextListAdapter[] textListAdapter);
        void SetTextListName(ITextListAdapter textListAdapter);

        void BeginUpdate(AlarmTreeTableModel tableModel);
        void EndUpdate(AlarmTreeTableModel tableModel);

        void SetStorageObjects(IAlarmStorageObject[] storageObjects);
        void StorageObjectChanged(IAlarmStorageObject storageObject);
        /// <summary>
        /// Receives an error message text instead of a storage object.
        /// </summary>
        void StorageObjectNotFound(string stErrMsg);

        void ShowWaitCursor(bool bWaitCursor);

        void SetUserInputCallback(UserInputCallback callback);

        /// <summary>
        /// An expression observation gets one operator list for its comparison, while the area
        /// overload below takes separate lists for the lower and upper bound.
        /// </summary>
        void SetSupportedOperators(IExpressionObservation expressionObservation, OperatorAdapter[] operatorAdapter);

        void ObservedExpressionChanged(ObservationType observationType, string stExpression);
        void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void CompareExpressionChanged(ObservationType observationType, string stExpression);
        void HysteresisExpressionChanged(ObservationType observationType, string stExpression);

        void SetSupportedOperators(IAreaObservation areaObservation, OperatorAdapter[] lowerBoundsOperators, OperatorAdapter[] upperBoundsOperators);

        void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void LowerBoundExpressionChanged(ObservationType observationType, string stExpression);
        void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void UpperBoundExpressionChanged(ObservationType observationType, string stExpression);
    }

    /// <summary>
    /// Distinct from the alarm class SubObject despite the shared name, so code that imports both
    /// namespaces must qualify it. Undefined is 0 and the six observation kinds follow from 1.
    /// </summary>
    public enum SubObject
    {
        SubObjectUndefined,
        ObservationTypeDigital,
        ObservationTypeUpperLimit,
        ObservationTypeLowerLimit,
        ObservationTypeOutOfArea,
        ObservationTypeForbiddenArea,
        ObservationTypeChange
    }
}
