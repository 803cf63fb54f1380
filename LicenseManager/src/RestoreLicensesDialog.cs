// Written for this build (not shipped): the dialog that restores the licences of a ticket onto a container.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>Asks for the device serial number and the ticket id and restores that ticket's licences (through the container).</summary>
    internal class RestoreLicensesDialog : Form
    {
        ILicenseContainer _container;
        internal readonly TextBox _tbDeviceSerial = new TextBox { Dock = DockStyle.Top, Name = "_tbDeviceSerial" };
        internal readonly TextBox _tbTicketId = new TextBox { Dock = DockStyle.Top, Name = "_tbTicketId" };
        internal readonly Button _btRestore = new Button { Dock = DockStyle.Bottom, Name = "_btRestore" };

        public RestoreLicensesDialog()
        {
            Text = Strings.RestoreLicense;
            _btRestore.Text = Strings.RestoreLicense;
            _btRestore.Click += (s, e) => Restore();
            Controls.Add(_tbTicketId);
            Controls.Add(_tbDeviceSerial);
            Controls.Add(_btRestore);
        }

        public void Initialize(ILicenseContext context, ILicenseContainer container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _tbDeviceSerial.Text = container.SerialNumber;
        }

        /// <summary>Restores the licences of the ticket; an error of the licensing is reported.</summary>
        internal bool Restore()
        {
            try
            {
                _container.RestoreLicense(_tbDeviceSerial.Text.Trim(), _tbTicketId.Text.Trim());
                return true;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnRestoreLicense");
                return false;
            }
        }
    }
}
