using System.Windows;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.View
{
    /// <summary>
    /// Interaction logic for PlcIdSetDialog.xaml
    /// </summary>
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/set_plc_id.htm")]
    public partial class PLCIdSetDialog : AssociatedHelpWindow
    {
        /// <summary>
        /// The ELREVIA online help service serves the topic named in the attribute.
        /// </summary>
        protected override object OnlineHelpService => APEnvironment.OnlineHelpService;
        
        public PLCIdSetDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model receives the window once it is loaded. A DataContext of another type is
        /// ignored.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as PLCIdSetDlgVm)?.SetWindowOwner(this);
        }
        private void OnWindowClosed(object sender, System.EventArgs e)
        {
            (DataContext as PLCIdSetDlgVm)?.Cleanup();
        }
    }
}
