/*
 * Shows the progress window for a DIAProgressDialogVM. It registers Finish as the view model's
 * OnFinish, so a final report closes the window, and it hides the system menu when cancelling
 * isn't allowed. A close started by the user is vetoed unless the view model's Cancel returns
 * true, while a close from Finish is not vetoed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using GalaSoft.MvvmLight;
using System.Windows.Controls.Primitives;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog
{
    public partial class ProgressDialog : AssociatedHelpWindow
    {
        private bool isFinished = false;
        public ProgressDialog(DIAProgressDialogVM viewModel)
        {
            if (viewModel != null)
            {
                this.DataContext = viewModel;

                viewModel.OnFinish = this.Finish;

                this.Loaded += OnLoaded;
            }

            this.InitializeComponent();
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DIAProgressDialogVM dataContext = this.DataContext as DIAProgressDialogVM;
            if (dataContext != null && !dataContext.CanCancel)
            {
                // Clearing WS_SYSMENU from the GWL_STYLE value removes the title-bar menu and
                // close button, so the window chrome offers no way to close a non-cancelable
                // dialog.
                IntPtr thisWindowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                SetWindowLong(thisWindowHandle, GWL_STYLE, GetWindowLong(thisWindowHandle, GWL_STYLE) & ~WS_SYSMENU);
            }
        }

        private DIAProgressDialogVM ViewModel => this.DataContext as DIAProgressDialogVM;

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        private void Finish()
        {
            // Set before Close so that Window_Closing lets this close through without asking the
            // view model.
            isFinished = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Close raises the window's Closing event, and the handler below decides through the
            // view model whether the window actually closes.
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!this.isFinished && ViewModel != null)
            {
                // Cancel returning false sets e.Cancel to true, which keeps the window open.
                e.Cancel = !ViewModel.Cancel();
            }
        }

        protected override object OnlineHelpService => APEnvironment.OnlineHelpService;
    }
}
