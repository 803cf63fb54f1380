/*
 * A progress window that the user cannot close: once loaded, it removes the system menu from its
 * native style, which also removes the title-bar close button, and its closing handler cancels
 * every close request until ForceClose allows one.
 */
using ALDARIO.Combivis.Utilities.Properties;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Controls;
using Aldario.Common.NotifyPropertyChanged;
using PELTELOR.ElreVia.Core;

namespace ALDARIO.Combivis.Utilities.PackageHandler
{
    public partial class PackageInstallationWindow : Window
    {
        private bool _closingAllowed = false;
        #region Remove close button native

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion Remove close button native

        public PackageInstallationWindow()
        {
            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // Reads the current style and clears only the WS_SYSMENU bit, so all other style bits
            // keep their values.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        private void onClosing(object sender, CancelEventArgs e)
        {
            if (!_closingAllowed)
            {
                // This blocks every close, including Alt+F4 and calls from code, until ForceClose
                // sets the flag.
                e.Cancel = true;
            }
        }

        public void ForceClose()
        {
            _closingAllowed = true;
            Close();
        }
    }

}
