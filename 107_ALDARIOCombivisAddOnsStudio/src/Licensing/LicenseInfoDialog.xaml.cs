/*
 * Code-behind for the modal license information window: its content comes from XAML bindings to a
 * LicenseInfoViewModel assigned through ViewModel. OK just closes the window, and Request closes
 * it and opens the license request window in its place.
 */
using ALDARIO.Combivis.AddOns.Studio.Properties;
using ALDARIO.Security.Licensing;
using ALDARIO.Utilities.Icons;
using ALDARIO.WPFLibrary.Interop.ExtensionMethods;
using System.Windows;
using PELTELOR.ElreVia.Core;
using ALDARIO.Utilities.NotifyPropertyChanged;
using System.Windows.Interop;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.AddIn;

namespace ALDARIO.Combivis.AddOns.Studio.Licensing
{
    /// <summary>
    /// Interaction logic for LicenseInfoDialog.xaml
    /// </summary>
    public partial class LicenseInfoDialog : Window
    {
        private LicenseInfoViewModel _viewModel;


        public LicenseInfoDialog()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The info window is closed first so that the request window replaces it instead of
        /// opening on top of it.
        /// </summary>
        private void btnRequest_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            
            // opening license request dialog
            var requestDialog = new LicenseRequestDialog()
            {
                ViewModel = new LicenseRequestViewModel()
            };
            // The helper object is built only to set Owner, which ties the WPF window to the host
            // frame's native window so it stays above that frame.
            new System.Windows.Interop.WindowInteropHelper(requestDialog)
            {
                Owner = ((System.Windows.Forms.IWin32Window)SystemInstances.FrameForm).Handle
            };

            requestDialog.ShowDialog();
        }

        public LicenseInfoViewModel ViewModel
        {
            set
            {
                // Assigning DataContext is what lets the XAML bindings read the view model; the
                // field only backs the getter.
                this.DataContext = value;
                _viewModel = value;
            }
            get { return _viewModel; }
        }
    }
}
