/*
 * Code-behind for the modal pin-selection window. Escape closes the window without saving, while
 * OK saves through the view model, sets DialogResult to true and closes.
 */
using PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views
{
    public partial class PinSelectionDialog : ControlLib.ModalWpfWindow
    {
        /// <summary>
        /// This is null when the DataContext is not a PinSelectionVMBase; the OK handler then skips
        /// the save.
        /// </summary>
        internal PinSelectionVMBase ViewModel => DataContext as PinSelectionVMBase;

        public PinSelectionDialog()
        {
            InitializeComponent();
            PreviewKeyDown += PinSelectionDialog_PreviewKeyDown;
        }
        private void PinSelectionDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Closing here leaves DialogResult unset and never calls Save.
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
