/*
 * Code-behind for a homing settings view typed on ExHomingMode, IExHomingSettingConfig and
 * ExHomingSettingVM. HomingSettingBaseView supplies messaging, view model creation and disposal,
 * so this class only switches its controls by online state.
 */
using PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.SoftMotionAxis.View
{
    /// <summary>
    /// Interaction logic for ExHomingSettingView.xaml
    /// </summary>
    internal partial class ExHomingSettingView :
        HomingSettingBaseView<ExHomingMode, IExHomingSettingConfig, ExHomingSettingVM>
    {
        public ExHomingSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The scroll viewer stays enabled in both states. Mode selection, the assistant button and
        /// every value field, including torque detection level and level reached timer, are locked
        /// while online.
        /// </summary>
        public override void SetOnlineStatus(bool online)
        {
            this.AxisHomingScrollViewer.IsEnabled = true;
            this.HomingMode_ComboBox.IsEnabled = !online;
            this.ModeAssistantButton.IsEnabled = !online;
            this.SwitchSpeedValue.IsEnabled = !online;
            this.ZSpeedValue.IsEnabled = !online;
            this.AccelerationValue.IsEnabled = !online;
            this.TorqueDetectionLevelValue.IsEnabled = !online;
            this.LevelReachedTimerValue.IsEnabled = !online;
        }
    }
}
