/*
 * A modal WPF window for verifying an ID. While it is open it records itself in Current. It passes
 * itself to its VerifyIdDlgVm on load and calls that view model's cleanup on close.
 */
using System.Windows;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.View
{
    /// <summary>
    /// Interaction logic for VerifyIdDialog.xaml
    /// </summary>
    public partial class VerifyIdDialog : ModalWpfWindow
    {

        public VerifyIdDialog()
        {
            InitializeComponent();
        }
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            Current = this;
            (this.DataContext as VerifyIdDlgVm)?.SetWindowOwner(this);
        }
        private void OnWindowClosed(object sender, System.EventArgs e)
        {
            // Current refers to this window only between load and close.
            Current = null;
            (DataContext as VerifyIdDlgVm)?.Cleanup();
        }
    }
}
