/*
 * Declares what the alarm class editor view reports back to its model: class setting changes, the
 * selected notification action rows and edits to the selected notifiable's detail fields. It also
 * covers requests to pick an executable or to open the function block instance input assistant.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;

    internal interface IAlarmClassObjectEditorViewListener : IAlarmObjectEditorViewListener
    {
        void PriorityChanged(byte byPriority);
        void ArchivingChanged(bool bArchiving);

        void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod);
        void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately);

        /// <summary>
        /// Receives the indices of the selected rows.
        /// </summary>
        void SelectedNotificationActionsChanged(int[] selection);

        void LValueChanged(string stLValue);
        void RValueChanged(string stRValue);
        void MessageChanged(string stMessage);
        void ExecutableChanged(string stExecutable);
        void ParametersChanged(string stParameters);
        /// <summary>
        /// The owner window is passed for the picker the request opens.
        /// </summary>
        void SelectExecutable(IWin32Window owner);
        void FunctionblockInstanceChanged(string stFunctionblockInstance);
        void FunctionblockInstanceLaunchInputAssistant();
    }
}
