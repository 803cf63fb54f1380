/*
 * Declares what the alarm group editor view reports to its model. This covers the deactivation,
 * alarm selection, storage object, text list and sorting choices, edits to the selected
 * observation's operators and expressions, and requests to add or remove latch variables and
 * messages.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;

    internal interface IAlarmGroupObjectEditorViewListener : IAlarmObjectEditorViewListener
    {
        void DeactivationChanged(string stDeactivation);
        /// <summary>
        /// Receives the indices of the selected alarm rows.
        /// </summary>
        void SelectedAlarmsChanged(int[] selection);
        void StorageObjectChanged(IAlarmStorageObject storageObject);
        void TextListChanged(ITextListAdapter textListAdapter);
        /// <summary>
        /// Receives the index of the column to sort by.
        /// </summary>
        void SortingChanged(int iSortColumn);
        void ObservedExpressionChanged(ObservationType observationType, string stExpression);
        void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void CompareExpressionChanged(ObservationType observationType, string stExpression);
        void HysteresisExpressionChanged(ObservationType observationType, string stExpression);
        void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void LowerBoundExpressionChanged(ObservationType observationType, string stExpression);
        void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void UpperBoundExpressionChanged(ObservationType observationType, string stExpression);

        /// <summary>
        /// Removal takes the index selected in the view; adding takes no position.
        /// </summary>
        void AddLatchVariable();
        void RemoveLatchVariable(int iSelectedLatchVarIndex);

        void AddMessage();
        void RemoveMessage(int iSelectedMessageIndex);
    }
}
