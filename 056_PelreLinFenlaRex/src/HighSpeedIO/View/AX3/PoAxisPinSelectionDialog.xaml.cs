/*
 * Modal dialog where Escape closes without saving, while OK saves through the PoAxisPinSelectionVM
 * data context and closes with DialogResult true.
 */
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    public partial class PoAxisPinSelectionDialog : PelreLin.FenlaRex.ControlLib.ModalWpfWindow
    {
        /// <summary>
        /// Null when DataContext is unset or another type, which makes Save in BtnOK_Click a no-op.
        /// </summary>
        private PoAxisPinSelectionVM ViewModel => base.DataContext as PoAxisPinSelectionVM;

        public PoAxisPinSelectionDialog()
        {
            InitializeComponent();
            PreviewKeyDown += PoAxisPinSelectionDialog_PreviewKeyDown;
        }

        private void PoAxisPinSelectionDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // DialogResult stays unset here, so the caller gets no confirmation.
                Close();
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            ViewModel?.Save();
            DialogResult = true;
            Close();
        }
    }
}
