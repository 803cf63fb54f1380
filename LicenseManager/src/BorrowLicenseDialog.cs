// Written for this build (not shipped): the dialog that borrows a network licence from a licence server onto a container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>
    /// Lists the licences that licence servers lend and the containers of the workstation that can take them; borrows
    /// the chosen licence for the days given (through the borrow manager).
    /// </summary>
    internal class BorrowLicenseDialog : Form
    {
        /// <summary>The kinds of client container a licence can be borrowed onto (the borrow manager's container ids).</summary>
        internal static readonly IEnumerable<string> BorrowClientIds = new[] { "1000" };

        readonly BorrowManager _borrowManager = new BorrowManager();
        readonly ILicenseContainer _container;
        internal readonly ListBox _lbServerLicenses = new ListBox { Dock = DockStyle.Fill, Name = "_lbServerLicenses" };
        internal readonly ComboBox _cbClientContainers = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Name = "_cbClientContainers" };
        internal readonly NumericUpDown _nudDays = new NumericUpDown { Dock = DockStyle.Top, Minimum = 1, Maximum = 365, Value = 1, Name = "_nudDays" };
        internal readonly Button _btBorrow = new Button { Dock = DockStyle.Bottom, Name = "_btBorrow" };

        public BorrowLicenseDialog(ILicenseContainer container)
        {
            _container = container;
            Text = Strings.BorrowLicense;
            _btBorrow.Text = Strings.BorrowLicense;
            _btBorrow.Click += (s, e) => BorrowSelected();
            Controls.Add(_lbServerLicenses);
            Controls.Add(_nudDays);
            Controls.Add(_cbClientContainers);
            Controls.Add(_btBorrow);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillLists();
        }

        /// <summary>Reads the lending licences of the servers and the client containers; an error of the licensing is reported.</summary>
        internal void FillLists()
        {
            _lbServerLicenses.Items.Clear();
            _cbClientContainers.Items.Clear();
            try
            {
                foreach (CmLicense license in _borrowManager.ListAllLicenses(true, true, null).Where(l => l.LicenseBorrowType == CmLicenseBorrowType.BorrowServer))
                    _lbServerLicenses.Items.Add(license);
                foreach (CmContainer container in _borrowManager.ListAllCmContainers(BorrowClientIds, false, _container))
                    _cbClientContainers.Items.Add(container);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnListBorrowLicenses");
            }
            if (_cbClientContainers.Items.Count > 0)
                _cbClientContainers.SelectedIndex = 0;
            _btBorrow.Enabled = _lbServerLicenses.Items.Count > 0 && _cbClientContainers.Items.Count > 0;
        }

        /// <summary>Borrows the chosen licence onto the chosen container for the days given; an error of the licensing is reported.</summary>
        internal void BorrowSelected()
        {
            var license = _lbServerLicenses.SelectedItem as CmLicense;
            var client = _cbClientContainers.SelectedItem as CmContainer;
            if (license == null || client == null)
                return;
            uint nSeconds = (uint)_nudDays.Value * 86400u;
            if (license.MaxBorrowPeriod != 0 && nSeconds > license.MaxBorrowPeriod)
                nSeconds = license.MaxBorrowPeriod;
            try
            {
                _borrowManager.BorrowLicense(client, license, nSeconds);
                APEnvironment.MessageService.Information(Strings.LicenseBorrowed, "LicenseBorrowed");
                FillLists();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnBorrowLicense");
            }
        }
    }
}
