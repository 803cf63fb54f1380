/*
 * A WPF window for setting a project ID, tied to an online help topic. On load it hands itself to
 * its ProjectIdDlgVm, and on close it asks that view model to clean up. Both steps are skipped
 * when DataContext is not that view model.
 */
using System.Windows;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.View
{
    /// <summary>
    /// ProjectIdSetDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/set_project_id.htm")]
    public partial class ProjectIdSetDialog : AssociatedHelpWindow
    {
        protected override object OnlineHelpService => APEnvironment.OnlineHelpService;

        public ProjectIdSetDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext has to be assigned before loading, as ProjectIDControl does before
        /// ShowDialog.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as ProjectIdDlgVm)?.SetWindowOwner(this);
        }
        private void OnWindowClosed(object sender, System.EventArgs e)
        {
            (DataContext as ProjectIdDlgVm)?.Cleanup();
        }
    }
}
