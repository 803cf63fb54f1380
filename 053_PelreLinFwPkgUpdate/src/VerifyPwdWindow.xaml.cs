/*
 * Code-behind for a modal passcode prompt for a package. Pressing OK checks the entered passcode
 * with the package loader service and closes the window with DialogResult true only on success.
 */
using PelreLin.FenlaRex.ControlLib;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// VerifyPwdWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VerifyPwdWindow : ModalWpfWindow
    {
        private readonly Contract.IPackage _package;
        private readonly IPackageLoaderService _packageLoaderService;
        public VerifyPwdWindow(Contract.IPackage package, IPackageLoaderService packageLoaderService)
        {
            // Both dependencies are required; construction fails if either one is null.
            if (package == null || packageLoaderService == null)
            {
                throw new InvalidOperationException();
            }

            InitializeComponent();
            this._package = package;
            this._packageLoaderService = packageLoaderService;
        }

        private void OnBtnOKClicked(object sender, RoutedEventArgs e)
        {
            if (!_packageLoaderService.VerifyPasscode(_package, pwd.Password))
            {
                // A wrong passcode shows a warning and leaves the window open for another attempt.
                MessageBox.Show(this, Properties.Resources.VERIFY_PWD_WINDOW_INVALID_PWD, Properties.Resources.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            DialogResult = true;
        }
    }
}
