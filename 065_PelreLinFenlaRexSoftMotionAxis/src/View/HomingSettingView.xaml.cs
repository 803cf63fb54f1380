/*
 * Code-behind for the standard homing settings view, which pairs HomingMode and
 * IHomingSettingConfig with HomingSettingVM. The base class handles messaging and disposal.
 */
using PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.SoftMotionAxis.View
{
    /// <summary>
    /// Interaction logic for HomingSettingView.xaml
    /// </summary>
    internal partial class HomingSettingView :HomingSettingBaseView<HomingMode, IHomingSettingConfig, HomingSettingVM>
    {
        public HomingSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The scroll viewer stays enabled either way. The mode combo box, the assistant button and
        /// the switch speed, Z speed and acceleration fields are locked while online.
        /// </summary>
        public override void SetOnlineStatus(bool online)
        {
            this.AxisHomingScrollViewer.IsEnabled = true;
            this.HomingMode_ComboBox.IsEnabled = !online;
            this.ModeAssistantButton.IsEnabled = !online;
            this.SwitchSpeedValue.IsEnabled = !online;
            this.ZSpeedValue.IsEnabled = !online;
            this.AccelerationValue.IsEnabled = !online;
        }
    }
}
