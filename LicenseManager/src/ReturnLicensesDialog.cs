// Written for this build (not shipped): the dialog that gives licences of a container back to the vendor's licence server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>
    /// Lists the valid licences of the container; the checked ones are returned with the ticket id the user enters, to
    /// the activation server of the licence's vendor (through the container).
    /// </summary>
    internal class ReturnLicensesDialog : Form
    {
        ILicenseContainer _container;
        internal readonly TextBox _tbTicketId = new TextBox { Dock = DockStyle.Top, Name = "_tbTicketId" };
        internal readonly CheckedListBox _clbLicenses = new CheckedListBox { Dock = DockStyle.Fill, Name = "_clbLicenses" };
        internal readonly Button _btReturn = new Button { Dock = DockStyle.Bottom, Name = "_btReturn" };

        public ReturnLicensesDialog()
        {
            Text = Strings.ReturnLicense;
            _btReturn.Text = Strings.ReturnLicense;
            _btReturn.Click += (s, e) => ReturnChecked();
            Controls.Add(_clbLicenses);
            Controls.Add(_tbTicketId);
            Controls.Add(_btReturn);
        }

        public void Initialize(ILicenseContainer container, IEnumerable<ILicenseInfo> licenses)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _clbLicenses.Items.Clear();
            foreach (ILicenseInfo license in licenses ?? Enumerable.Empty<ILicenseInfo>())
            {
                if (license.State == LicenseState.Valid)
                    _clbLicenses.Items.Add(new LicenseItem(license));
            }
        }

        /// <summary>Returns the checked licences, one firm code at a time; an error of the licensing is reported.</summary>
        internal bool ReturnChecked()
        {
            var checkedLicenses = _clbLicenses.CheckedItems.OfType<LicenseItem>().Select(i => i.License).ToList();
            if (checkedLicenses.Count == 0)
            {
                APEnvironment.MessageService.Error(Strings.NoLicenseToReturn, "NoLicenseToReturn");
                return false;
            }
            try
            {
                foreach (var group in checkedLicenses.GroupBy(l => l.FirmCode))
                {
                    ILicenseInfo first = group.First();
                    _container.ReturnLicense(_tbTicketId.Text.Trim(), group.Key, first.ActivationUrl, group.Select(l => (int)l.ProductCode).ToList());
                }
                APEnvironment.MessageService.Information(Strings.LicenseReturned, "LicenseReturned");
                return true;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnReturnLicense");
                return false;
            }
        }

        internal class LicenseItem
        {
            public LicenseItem(ILicenseInfo license)
            {
                License = license;
            }

            public ILicenseInfo License { get; }

            public override string ToString()
            {
                return string.Format("{0} ({1})", License.Name, License.Company);
            }
        }
    }
}
