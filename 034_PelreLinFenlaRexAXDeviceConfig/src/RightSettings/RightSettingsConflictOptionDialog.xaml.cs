/*
 * A modal WPF dialog that loads its XAML layout and reports acceptance when OK is clicked.
 */
using System.Windows;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    /// <summary>
    /// Interaction logic for RightSettingsConflictOptionDialog.xaml
    /// </summary>
    public partial class RightSettingsConflictOptionDialog : ControlLib.ModalWpfWindow
    {
        public RightSettingsConflictOptionDialog()
        {
            InitializeComponent();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting this closes the window and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
