/*
 * Dialog window for choosing a gateway, whose OK button reports acceptance to the caller through
 * DialogResult.
 */
using System.Windows;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Interaction logic for SelectGateWayWindow.xaml
    /// </summary>
    public partial class SelectGateWayWindow : ModalWpfWindow
    {
        public SelectGateWayWindow()
        {
            InitializeComponent();
        }

        private void OnBtnOKClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true tells the code that opened the dialog that the user
            // accepted.
            base.DialogResult = true;
        }
    }
}
