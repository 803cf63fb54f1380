/*
 * Lists the license containers that a provider reports, shows the licenses of the selected
 * container in a tree view, and fills read-only text boxes with the details of the selected
 * license node. Initialize must run before the form loads, because OnLoad calls RefreshDongleList,
 * which uses _provider and _context. Selecting a container in the combo box triggers
 * RefreshProductList, which loads _allLicenses and the tree model, and enables the buttons
 * according to the container's capabilities. The update, return, restore and borrow actions open
 * child dialogs and then reload the product list. Most failures are reported through
 * APEnvironment.MessageService rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;

namespace LicenseManager
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_license_manager.htm")]
    public partial class LicenseManagerDialog : Form
    {
        /// <summary>
        /// Chosen once in Initialize as the first provider that accepts the context's target.
        /// </summary>
        private ILicenseProvider _provider;
        private ILicenseContext _context;
        /// <summary>
        /// Holds the licenses last loaded by RefreshProductList and is passed on to the update and
        /// return dialogs. It is assigned only when a load succeeds, so after a failure or with no
        /// container selected it keeps its previous value.
        /// </summary>
        private IEnumerable<ILicenseInfo> _allLicenses;

        public LicenseManagerDialog()
        {
            this.InitializeComponent();

            // Each icon resource is converted to a bitmap through its handle, so the three picture
            // boxes in the info panel show the icons' images.
            this._greenPictureBox.Image = System.Drawing.Bitmap.FromHicon(LicenseManager.Properties.Resources.Green.Handle);
            this._yellowPictureBox.Image = System.Drawing.Bitmap.FromHicon(LicenseManager.Properties.Resources.Yellow.Handle);
            this._redPictureBox.Image = System.Drawing.Bitmap.FromHicon(LicenseManager.Properties.Resources.Red.Handle);
        }

        public void Initialize(ILicenseContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

			// Where() is lazy, so AcceptsTarget is evaluated only as FirstOrDefault walks the
			// providers, and it stops at the first match.
			IEnumerable<ILicenseProvider> availableProvider = APEnvironment.CreateLicenseProviders().Where(provider => provider.AcceptsTarget(context));

			_provider = availableProvider.FirstOrDefault();
			if (_provider == null)
			{
				// The context is stored only after a provider is found, so a failed Initialize
				// leaves _context unset.
				throw new ApplicationException(string.Format(LicenseManager.Properties.Resources.NoLicenseProviderFound, context.Target));
			}

			this._context = context;
        }

        public void SetDefaultValues(string stDefaultLicenseServer, IEnumerable<UInt32> defaultFirmCodes)
        {
            // Only the server string is validated; defaultFirmCodes may be null and is passed
            // unchanged to the update wizard.
            if (string.IsNullOrEmpty(stDefaultLicenseServer)) { throw new ArgumentNullException("stDefaultLicenseServer"); }
            this.DefaultLicenseServer = stDefaultLicenseServer;
            this.DefaultFirmCodes = defaultFirmCodes;
        }

        public string DefaultLicenseServer { get; private set; }
        public IEnumerable<UInt32> DefaultFirmCodes { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.RefreshDongleList();
        }

        /// <summary>
        /// Items.Clear resets the selection, so setting SelectedIndex to 0 in finally raises
        /// SelectedIndexChanged, which reloads the products and re-enables the buttons for the new
        /// selection.
        /// </summary>
        private void RefreshDongleList()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The buttons stay disabled until the selection handler decides from the
                // container's capabilities whether to enable them.
                this._blinkButton.Enabled = false;
                this._updateLicensesButton.Enabled = false;
                this._additionalFunctionsButton.Enabled = false;

                _dongleComboBox.Items.Clear();

                foreach (var container in _provider.GetAllContainer(_context))
                {
                    _dongleComboBox.Items.Add(new ContainerItem(container));
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnRefreshDongleList");
            }
            finally
            {
                // Runs even when GetAllContainer throws, so the combo box never ends up empty and
                // index 0 always exists.
                if (_dongleComboBox.Items.Count == 0)
                {
                    _dongleComboBox.Items.Add(new NoDongleFoundItem());
                }

                _dongleComboBox.SelectedIndex = 0;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Null for any selected item that is not a ContainerItem, and for no selection; callers
        /// use null to mean no real container is selected.
        /// </summary>
        private ContainerItem SelectedContainer
        {
            get
            {
                return _dongleComboBox.SelectedItem as ContainerItem;
            }
        }

        private void RefreshProductList()
        {
            // Updates the detail boxes from the current selection before the model is replaced.
            this.RefreshProductInfo();
            List<ILicenseContainer> currentList = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Snapshot of the containers listed before loading, used by the catch block to
                // spot a container whose serial number has changed.
                currentList = new List<ILicenseContainer>(_dongleComboBox.Items.OfType<ContainerItem>().Select(p => p.Container));
                var currentSelectedContainer = this.SelectedContainer;
                // Cleared first, so a failed load leaves the tree empty instead of showing the
                // previous container.
                this._productView.Model = null;
                if (currentSelectedContainer != null)
                {
                    this._allLicenses = _provider.GetAllLicenses(_context, currentSelectedContainer.Container);
                    this._productView.Model = new ProductModel(this._allLicenses);
                }
            }
            catch (Exception ex)
            {
                var cmEx = ex as CodeMeterException;

                //soft container issue: reload dongle list and select the newly listed container
                if(_context.Container == LicenseContainer.ShowedInServerContainer  && cmEx != null && cmEx.ErrorCode == 201)
                {
                    // Queries the provider again for the fresh container list, which is compared
                    // with the snapshot by count and serial number.
                    var newList = new List<ILicenseContainer>();
                    foreach (var container in _provider.GetAllContainer(_context))
                    {
                        newList.Add(container);
                    }
                    if (currentList != null && newList.Count == currentList.Count)
                    {
                        List<int> secondTimeToBeDeleted = new List<int>();

                        for (int i = 0; i < newList.Count; i++)
                        {
                            var newContainer = newList[i];
                            // Serial numbers are compared case-insensitively. Example: snapshot A,
                            // B, C and fresh list A, D, C gives the single index 1.
                            if (!currentList.Any(p => p.SerialNumber.Equals(newContainer.SerialNumber, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                secondTimeToBeDeleted.Add(i);
                            }
                        }

                        if (secondTimeToBeDeleted.Count == 1)
                        {
                            // RefreshDongleList adds one item per container in the order
                            // GetAllContainer returns them, so an index into newList is used
                            // directly as the combo index. Setting it raises SelectedIndexChanged
                            // again and retries the load with that container.
                            this.RefreshDongleList();
                            _dongleComboBox.SelectedIndex = secondTimeToBeDeleted.First();
                        }
                        else
                        {
                            // Zero or several unmatched serial numbers cannot identify one
                            // container, so only the error is shown.
                            APEnvironment.MessageService.Error(ex.Message, "ExceptionOnRefreshProductListWhenSoftContainer");
                        }
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnRefreshProductList");
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                currentList?.Clear();
                // Selects and focuses the first node so that a freshly loaded list starts with a
                // selected license.
                if (this._productView.Nodes != null && _productView.Nodes.Count > 0)
                {
                    _productView.Nodes[0].Selected = true;
                    _productView.Nodes[0].Focus(0);
                    this._productView.Focus();
                    this._productView.Select();
                }
            }
        }

        private void RefreshProductInfo()
        {
            LicenseNode node = null;

            // Details are shown only for exactly one selected node that maps to a LicenseNode. A
            // multi-selection, no selection, or any other node type clears every box.
            if (_productView.SelectedNodes != null && _productView.SelectedNodes.Count == 1)
            {
                var selectedNode = _productView.SelectedNodes[0];
                node = _productView.GetModelNode(selectedNode) as LicenseNode;
            }

            if (node != null)
            {
                _nameTextBox.Text = node.Name;
                _companyTextBox.Text = node.Company;
                _unitCounterTextBox.Text = node.UnitCounter;
                _licenseQuantityTextBox.Text = node.Quantity;
                _usagePeriodTextBox.Text = node.UsagePeriod;
                _featureMapTextBox.Text = node.FeatureMap;
                _activationTimeTextBox.Text = node.ActivationTime;
                _expirationTimeTextBox.Text = node.ExpirationTime;
                _firmCodeTextBox.Text = node.FirmCode;
                _productCodeTextBox.Text = node.ProductCode;
                _descriptionTextBox.Text = node.Description;
            }
            else
            {
                _nameTextBox.Text = string.Empty;
                _companyTextBox.Text = string.Empty;
                _unitCounterTextBox.Text = string.Empty;
                _licenseQuantityTextBox.Text = string.Empty;
                _usagePeriodTextBox.Text = string.Empty;
                _featureMapTextBox.Text = string.Empty;
                _activationTimeTextBox.Text = string.Empty;
                _expirationTimeTextBox.Text = string.Empty;
                _firmCodeTextBox.Text = string.Empty;
                _productCodeTextBox.Text = string.Empty;
                _descriptionTextBox.Text = string.Empty;
            }
        }

        private void _refreshButton_Click(object sender, EventArgs e)
        {
            this.RefreshDongleList();
        }

        private void _blinkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Sets the form's Cursor property, unlike the other handlers, which set
                // Cursor.Current. With no ContainerItem selected, the null-conditional call does
                // nothing.
                this.Cursor = Cursors.WaitCursor;
				(_dongleComboBox.SelectedItem as ContainerItem)?.Container.Blink();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnBlinkButtonClick");
            }
            finally
            {
                this.Cursor = Cursors.Default;               
            }
        }

        private void _dongleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshProductList();

            var container = this.SelectedContainer;
            // With no container selected, the null-coalescing defaults disable both buttons.
            this._blinkButton.Enabled = container?.Container.CanBlink ?? false;
            this._updateLicensesButton.Enabled = container?.Container.CanUpdateLicenses ?? false;
            ContextMenuStrip menu = this.BuildContextMenu();
            this._additionalFunctionsButton.Menu = menu;
            // BuildContextMenu returns null when no action applies, which disables the drop-down
            // button.
            this._additionalFunctionsButton.Enabled = menu != null && menu.Items.Count > 0;
            this._updateLicensesButton.Refresh();
        }

        /// <summary>
        /// Adds return, restore and borrow entries in that order, one for each capability the
        /// selected container reports.
        /// </summary>
        private ContextMenuStrip BuildContextMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();

            if (SelectedContainer?.Container.CanReturnLicense ?? false)
            {
                contextMenuStrip.Items.Add(new ToolStripButton(Strings.LicenseManagerDialogCmReturnLicense, null, OnBtnReturnLicenseClick));
            }

            if (SelectedContainer?.Container.CanRestoreLicense ?? false)
            {
                contextMenuStrip.Items.Add(new ToolStripButton(Strings.LicenseManagerDialogCmRestoreLicense, null, OnBtnRestoreLicenseClick));
            }

            if (SelectedContainer?.Container.CanBorrowLicense ?? false)
            {
                contextMenuStrip.Items.Add(new ToolStripButton(Strings.LicenseManagerDialogCmBorrowLicense, null, OnBtnBorrowLicenseClick));
            }

            if (contextMenuStrip.Items.Count > 0)
            {
                //Add in all cases one hidden item to alter the box size
                ToolStripButton tsbDummy = new ToolStripButton("Dummy", null, null);
                tsbDummy.Visible = false;
                contextMenuStrip.Items.Add(tsbDummy);
                return contextMenuStrip;
            }

            return null;
        }

        private void _productView_SelectionChanged(object sender, EventArgs e)
        {
            this.RefreshProductInfo();
        }

        /// <summary>
        /// The button is enabled only for a selected container that can update licenses, which is
        /// why container is dereferenced without a null check.
        /// </summary>
        private void _updateLicensesButton_Click(object sender, EventArgs e)
        {
            try
            {
                this._updateLicensesButton.Enabled = false;
                var container = this.SelectedContainer;
                UpdateLicensesWizardDialog dialog = new UpdateLicensesWizardDialog();
                // Passes _allLicenses as loaded for this container by the last successful
                // RefreshProductList.
                dialog.Initialize(this._allLicenses, container.Container, this.DefaultLicenseServer, this.DefaultFirmCodes, this._context);
                dialog.ShowDialog(this);
                // Reloads after the wizard closes so the tree shows any licenses the wizard
                // changed.
                this.RefreshProductList();
            }
            catch (EndOfBufferException)
            {
                //Container not found
                string message = "Container not found.";
                // An EndOfBufferException is reported as a missing container, naming it when a
                // display name is available.
                if (SelectedContainer != null && SelectedContainer.Container != null && !string.IsNullOrEmpty(SelectedContainer.Container.DisplayName))
                {
                    message = string.Format(Strings.ContainerNotFound, SelectedContainer.Container.DisplayName);
                }
                APEnvironment.MessageService.Error(message, "UpdateLicenseDialog_InitException1");
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "UpdateLicenseDialog_InitException2");
            }
            finally
            {
                this._updateLicensesButton.Enabled = true;
            }
        }

        private void OnBtnBorrowLicenseClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.BorrowLicense();
            this.RefreshProductList();
            Cursor.Current = Cursors.Default;
        }

        private void BorrowLicense()
        {
            // The borrow dialog is shown without an owner. The caller, OnBtnBorrowLicenseClick,
            // reloads the product list afterwards.
            BorrowLicenseDialog borrowLicenseDialog = new BorrowLicenseDialog(this.SelectedContainer.Container);
            borrowLicenseDialog.ShowDialog();
        }

        private void OnBtnReturnLicenseClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.ReturnLicense();
            Cursor.Current = Cursors.Default;
        }

        private void ReturnLicense()
        {
            ReturnLicensesDialog dialog = new ReturnLicensesDialog();
            var container = this.SelectedContainer;
            // The return dialog receives the cached _allLicenses and not a freshly queried list.
            dialog.Initialize(container.Container, _allLicenses);
            dialog.ShowDialog();
            this.RefreshProductList();
        }

        private void OnBtnRestoreLicenseClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.RestoreLicense();
            Cursor.Current = Cursors.Default;
        }

        private void RestoreLicense()
        {
            RestoreLicensesDialog dialog = new RestoreLicensesDialog();
            var container = this.SelectedContainer;
			dialog.Initialize(this._context, container.Container);
            dialog.ShowDialog();
            // Unlike borrowing, return and restore reload the product list inside the helper
            // rather than in the click handler.
            this.RefreshProductList();
        }
    }
}
