/*
 * Code-behind for the license request window: both buttons build the request text from the
 * LicenseRequestViewModel set through ViewModel. One button hands the text to an e-mail helper on
 * a background task and the other copies it to the clipboard, and either one closes the window on
 * success. Any exception, including the one GetEmailBody throws for an incomplete form, is shown
 * as a warning and leaves the window open so the entries can be corrected.
 */
using ALDARIO.Combivis.AddOns.Studio.Properties;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Utilities;
using System;
using System.Windows;
using PELTELOR.ElreVia.Core;

namespace ALDARIO.Combivis.AddOns.Studio.Licensing
{
    /// <summary>
    /// Interaction logic for LicenseRequestDialog.xaml
    /// </summary>
    public partial class LicenseRequestDialog : Window
    {
        private LicenseRequestViewModel _viewModel;

        public LicenseRequestDialog()
        {
            InitializeComponent();
        }

        public LicenseRequestViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
                _viewModel = value;
            }
            get { return _viewModel; }
        }

        private void btnSendRequest_Click(object sender, RoutedEventArgs e)
        {
            // The e-mail work runs off the UI thread, so both closing the window and showing an
            // error are marshalled back through the frame form's Invoke.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    string emailBody = _viewModel.GetEmailBody();

                    ALDARIOAlgorithms.CreateEmail(
                        "licence@vendor.example",
                        "Licence request: ALDARIO COMBIVIS studio 6",
                        emailBody);

                    SystemInstances.FrameForm.Invoke(new Action(() =>
                    {
                        // closing the form
                        this.Close();
                    }));
                }
                catch(Exception ex)
                {
                    SystemInstances.FrameForm.Invoke(new Action(() =>
                    {
                        ALDARIODialogs.ShowMessage(SystemInstances.FrameForm, ex.Message, ALDARIODialogImage.Warning);
                    }));
                }
            });
        }

        private void btnCopyRequest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This handler runs on the UI thread; if GetEmailBody throws, the clipboard is
                // left unchanged and the window stays open.
                Clipboard.SetText(this.ViewModel.GetEmailBody());
                SystemInstances.FrameForm.Invoke(new Action(() =>
                {
                    // closing the form
                    this.Close();
                }));
            }
            catch(Exception ex)
            {
                ALDARIODialogs.ShowMessage(SystemInstances.FrameForm, ex.Message, ALDARIODialogImage.Warning);
            }
        }
    }
}
