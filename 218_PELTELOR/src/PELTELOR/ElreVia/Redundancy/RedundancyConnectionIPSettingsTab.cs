/*
 * Edits the redundancy link settings in a WinForms tab: two IP addresses and a port for each of up
 * to two links, plus a flag that enables the second link. Reload copies values from the object
 * supplied by the settings page into the controls, and _bInReload keeps the change handlers quiet
 * while it does so. Each handler compares its control with the current settings and only then asks
 * the page for an editable object through GetMetaObject(true) to write the one changed field. The
 * second-link group and the first group's title follow UseSecondLink. Four buttons share one
 * handler that fills an address control from adapter info.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Redundancy
{
	public partial class RedundancyConnectionIPSettingsTab : UserControl, IRedundancySettingsTab
	{
        /// <summary>
        /// Identifier returned by PageIdentifier. The field is static and not readonly, so every
        /// instance reports the same value.
        /// </summary>
        internal static String PAGE_IDENTIFIER = "RedundancyLinkSettingsTab";

        /// <summary>
        /// Page that supplies this tab's data. The tab reads through GetRedundancyObject(false) and
        /// GetMetaObject(false), and writes only into the object that GetMetaObject(true) returns.
        /// </summary>
        IRedundancySettingsPage _settingsPage;

        /// <summary>
        /// True only while Reload runs. The designer wires TextChanged, CheckedChanged and
        /// FieldChangedEvent, so Reload's own assignments would otherwise reach the handlers and be
        /// written back into the settings.
        /// </summary>
        bool _bInReload;

        #region IEditorPage Members

        public RedundancyConnectionIPSettingsTab(IRedundancySettingsPage settingsPage)
        {
			// Must run first, because the lines after it set Visible and Text on group boxes that
			// InitializeComponent creates.
			InitializeComponent();
            _settingsPage = settingsPage;
            // The constructor sets only the group-box layout and leaves the checkbox and fields
            // alone. Reload later fills those values and sets the same layout again.
            if (_settingsPage.GetRedundancyObject(false).Settings.UseSecondLink)
            {
                this._secondRedundancyLinkGroupBox.Visible = true;
                this._firstRedundancyLinkGroupBox.Text = Resources.GroupBoxNameFirstRedLink;
            }
            else
            {
                this._secondRedundancyLinkGroupBox.Visible = false;
                this._firstRedundancyLinkGroupBox.Text = Resources.GroupBoxNameRedLink;
            }
        }
        public string PageIdentifier
        {
            get { return PAGE_IDENTIFIER; }
        }

        /// <summary>
        /// Always true for this tab.
        /// </summary>
        public bool HasOnlineMode
		{
			get { return true; }
		}
		public string PageName
		{
			get { return Resources.RedundancyConnectionIPSettingsTabName; }
		}
		public System.Drawing.Icon Icon
		{
			// The tab has no icon.
			get { return null; }
		} 

		public System.Windows.Forms.Control Control
		{
			// The tab is its own hosted control.
			get { return this; }
		}

		public void Reload()
		{
			// Set before any control is touched. The finally block clears it even if reading the
			// settings throws, so a failed reload does not leave every handler disabled.
			_bInReload = true;
			try
			{
				IRedundancyObject _object = _settingsPage.GetRedundancyObject(false);

                if (_object.Settings.UseSecondLink)
				{
                    // Setting Checked raises CheckedChanged. The handler returns early here
                    // because _bInReload is set.
                    this._useSecondLinkCheckBox.Checked = true;
                    this._secondRedundancyLinkGroupBox.Visible = true;
                    this._firstRedundancyLinkGroupBox.Text = Resources.GroupBoxNameFirstRedLink;
				}
                else
                {
                    this._useSecondLinkCheckBox.Checked = false;
                    this._secondRedundancyLinkGroupBox.Visible = false;
                    this._firstRedundancyLinkGroupBox.Text = Resources.GroupBoxNameRedLink;
                }


                if (_object.Settings.IpAddressPlc1FirstLink != string.Empty)
                {
                    this._ipAddressPlc1FirstLinkControl.Text = _object.Settings.IpAddressPlc1FirstLink;
                }
                else
                {
                    this._ipAddressPlc1FirstLinkControl.Text = "0.0.0.0";
                }
                if (_object.Settings.IpAddressPlc2FirstLink != string.Empty)
                {
                    this._ipAddressPlc2FirstLinkControl.Text = _object.Settings.IpAddressPlc2FirstLink;
                }
                else
                {
                    this._ipAddressPlc2FirstLinkControl.Text = "0.0.0.0";
                }
                // The stored port is shown in its default ToString form, for example 502 becomes
                // "502". Because _bInReload is set, this does not trigger parsing in
                // OnPortFirstLinkTextBoxTextChanged.
                this._portFirstLinkTextBox.Text = _object.Settings.PortFirstLink.ToString();

                if (_object.Settings.IpAddressPlc1SecondLink != string.Empty)
                {
                    this._ipAddressPlc1SecondLinkControl.Text = _object.Settings.IpAddressPlc1SecondLink;
                }
                else
                {
                    this._ipAddressPlc1SecondLinkControl.Text = "0.0.0.0";
                }
                if (_object.Settings.IpAddressPlc2SecondLink != string.Empty)
                {
                    this._ipAddressPlc2SecondLinkControl.Text = _object.Settings.IpAddressPlc2SecondLink;
                }
                else
                {
                    this._ipAddressPlc2SecondLinkControl.Text = "0.0.0.0";
                }
                this._portSecondLinkTextBox.Text = _object.Settings.PortSecondLink.ToString();
			}
			finally
			{
				_bInReload = false;
			}
		}

		/// <summary>
		/// Has an empty body. Each handler below writes its change straight into the editable
		/// object as soon as the control changes.
		/// </summary>
		public void Save(bool bCommit)
		{
		}
		#endregion

        private void OnIpAddressPlc1FirstLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            // Reads the current object first, so that GetMetaObject(true) is only requested when
            // the value has actually changed.
            PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject _RedundancyObject = metaObject.Object as IRedundancyObject;
            if (_RedundancyObject.Settings.IpAddressPlc1FirstLink != _ipAddressPlc1FirstLinkControl.Text.Trim())
            {
                // Requests the editable object. A null result leaves the control's new text in
                // place, and the stored value stays unchanged.
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject _RedundancyEditableObject = metaObject.Object as IRedundancyObject;
                // If the editable object is not a redundancy object, the control is reset to the
                // stored value. That assignment raises the handler again, which then finds the
                // values equal and stops.
                if (_RedundancyEditableObject == null)
                {
                    _ipAddressPlc1FirstLinkControl.Text = _RedundancyObject.Settings.IpAddressPlc1FirstLink;
                    return;
                }
                _RedundancyEditableObject.Settings.IpAddressPlc1FirstLink = _ipAddressPlc1FirstLinkControl.Text;
            }
        }

        private void OnIpAddressPlc2FirstLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject _RedundancyObject = metaObject.Object as IRedundancyObject;
            if (_RedundancyObject.Settings.IpAddressPlc2FirstLink != _ipAddressPlc2FirstLinkControl.Text.Trim())
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject _RedundancyEditableObject = metaObject.Object as IRedundancyObject;
                if (_RedundancyEditableObject == null)
                {
                    _ipAddressPlc2FirstLinkControl.Text = _RedundancyObject.Settings.IpAddressPlc2FirstLink;
                    return;
                }
                // Stores the trimmed text, so the next comparison at the check above matches.
                _RedundancyEditableObject.Settings.IpAddressPlc2FirstLink = _ipAddressPlc2FirstLinkControl.Text.Trim();
            }
        }

		private void OnPortFirstLinkTextBoxTextChanged(object sender, EventArgs e)
		{
            if (_bInReload)
				return;
			PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = _settingsPage.GetMetaObject(false);
			if (!(metaObject.Object is IRedundancyObject))
				return;
            IRedundancyObject _RedundancyObject = metaObject.Object as IRedundancyObject;

            ushort port;
            // UInt16.TryParse accepts 0 to 65535 after trimming. Example: " 502 " parses to 502,
            // while "70000", "abc" or an empty box fail.
            if (UInt16.TryParse(_portFirstLinkTextBox.Text.Trim(), out port))
			{
				// A null message clears any error icon left from an earlier invalid entry.
				errorProvider.SetError(this._portFirstLinkTextBox, null);
                // Unchanged ports are skipped. This covers a text edit such as "0502", which
                // parses to the same 502 and writes nothing.
                if (!_RedundancyObject.Settings.PortFirstLink.Equals(port))
				{
					metaObject = _settingsPage.GetMetaObject(true);
					if (metaObject == null)
						return;
                    IRedundancyObject _RedundancyEditableObject = metaObject.Object as IRedundancyObject;
                    if (_RedundancyEditableObject == null)
					{
                        // Restoring the text raises TextChanged again. The port then parses equal
                        // to the stored value, so the re-entrant call ends without writing.
                        _portFirstLinkTextBox.Text = _RedundancyObject.Settings.PortFirstLink.ToString();
						return;
					}
                    _RedundancyEditableObject.Settings.PortFirstLink = port;
				}
			}
			else
			{
                // Invalid input only shows the error icon next to the box. The stored port keeps
                // its previous value until the text parses.
                errorProvider.SetError(this._portFirstLinkTextBox, Resources.ErrorInvalidValue);
			}
		}

        private void OnIpAddressPlc1SecondLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject _RedundancyObject = metaObject.Object as IRedundancyObject;
            // Same compare-then-edit sequence as the first-link handlers, applied to the second
            // link's PLC 1 address.
            if (_RedundancyObject.Settings.IpAddressPlc1SecondLink != _ipAddressPlc1SecondLinkControl.Text.Trim())
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject _RedundancyEditableObject = metaObject.Object as IRedundancyObject;
                if (_RedundancyEditableObject == null)
                {
                    _ipAddressPlc1SecondLinkControl.Text = _RedundancyObject.Settings.IpAddressPlc1SecondLink;
                    return;
                }
                _RedundancyEditableObject.Settings.IpAddressPlc1SecondLink = _ipAddressPlc1SecondLinkControl.Text.Trim();
            }
        }

        private void OnIpAddressPlc2SecondLinkFieldChanged(object sender, FieldChangedEventArgs e)
        {
            if (_bInReload)
                return;
            PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject _RedundancyObject = metaObject.Object as IRedundancyObject;
            // Same sequence for the second link's PLC 2 address. Whitespace-only differences
            // compare equal and are not written.
            if (_RedundancyObject.Settings.IpAddressPlc2SecondLink != _ipAddressPlc2SecondLinkControl.Text.Trim())
            {
                metaObject = _settingsPage.GetMetaObject(true);
                if (metaObject == null)
                    return;
                IRedundancyObject _RedundancyEditableObject = metaObject.Object as IRedundancyObject;
                if (_RedundancyEditableObject == null)
                {
                    _ipAddressPlc2SecondLinkControl.Text = _RedundancyObject.Settings.IpAddressPlc2SecondLink;
                    return;
                }
                _RedundancyEditableObject.Settings.IpAddressPlc2SecondLink = _ipAddressPlc2SecondLinkControl.Text.Trim();
            }
        }

        private void OnPortSecondLinkTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_bInReload)
                return;
            PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = _settingsPage.GetMetaObject(false);
            if (!(metaObject.Object is IRedundancyObject))
                return;
            IRedundancyObject _RedundancyObject = metaObject.Object as IRedundancyObject;

            ushort port;
            // The second-link port follows the same rules as the first: range 0 to 65535, leading
            // and trailing spaces ignored, and the error icon set or cleared on each keystroke.
            if (UInt16.TryParse(_portSecondLinkTextBox.Text.Trim(), out port))
            {
                errorProvider.SetError(this._portSecondLinkTextBox, null);
                if (!_RedundancyObject.Settings.PortSecondLink.Equals(port))
                {
                    metaObject = _settingsPage.GetMetaObject(true);
                    if (metaObject == null)
                        return;
                    IRedundancyObject _RedundancyEditableObject = metaObject.Object as IRedundancyObject;
                    if (_RedundancyEditableObject == null)
                    {
                        _portSecondLinkTextBox.Text = _RedundancyObject.Settings.PortSecondLink.ToString();
                        return;
                    }
                    _RedundancyEditableObject.Settings.PortSecondLink = port;
                }
            }
            else
            {
                errorProvider.SetError(this._portSecondLinkTextBox, Resources.ErrorInvalidValue);
            }
        }

        private void OnUseSecondLinkCheckBoxChanged(object sender, EventArgs e)
        {
            if (_bInReload)
				return;
			PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = _settingsPage.GetMetaObject(false);
			if (!(metaObject.Object is IRedundancyObject))
				return;
            IRedundancyObject _RedundancyObject = metaObject.Object as IRedundancyObject;
            // Only a real difference between the checkbox and the stored flag leads to requesting
            // the editable object.
            if (_RedundancyObject.Settings.UseSecondLink != _useSecondLinkCheckBox.Checked)
			{
				metaObject = _settingsPage.GetMetaObject(true);
				if (metaObject == null)
					return;
                IRedundancyObject _RedundancyEditableObject = metaObject.Object as IRedundancyObject;
                if (_RedundancyEditableObject == null)
				{
                    // Undoes the click. This raises the handler once more, and that call finds the
                    // values equal and goes straight to Reload.
                    _useSecondLinkCheckBox.Checked = _RedundancyObject.Settings.UseSecondLink;
				}
                else
                {
                    _RedundancyEditableObject.Settings.UseSecondLink = _useSecondLinkCheckBox.Checked;
                }
			}
            // Runs on every path that passes the type check, including when no change was written.
            // It re-reads the object so the second group's visibility and the first group's title
            // match the stored flag. Reload's own Checked assignment does not re-enter here
            // because _bInReload is set.
            this.Reload();
        }

        /// <summary>
        /// Shared Click handler for the four adapter buttons. The sender decides which address
        /// control receives the adapter's IP bytes.
        /// </summary>
        private void GetAdapter_Click(object sender, EventArgs e)
        {
            IAdapterInfo _adp;
            if (sender == _btnGetAdapter1)
            {
                // Buttons 1 and 3, which fill the PLC 1 address controls, pass true. Buttons 2 and
                // 4, which fill the PLC 2 controls, pass false.
                _adp = Helper.GetAdapterInfo(true, _settingsPage, this);
                // A null result leaves the address control as it was.
                if (_adp != null)
                    _ipAddressPlc1FirstLinkControl.AddressBytes = _adp.GetAdapterIPAddress();
            }
            else if (sender == _btnGetAdapter2)
            {
                _adp = Helper.GetAdapterInfo(false, _settingsPage, this);
                if (_adp != null)
                    _ipAddressPlc2FirstLinkControl.AddressBytes = _adp.GetAdapterIPAddress();
            }
            else if (sender == _btnGetAdapter3)
            {
                _adp = Helper.GetAdapterInfo(true, _settingsPage, this);
                if (_adp != null)
                    _ipAddressPlc1SecondLinkControl.AddressBytes = _adp.GetAdapterIPAddress();
            }
            else if (sender == _btnGetAdapter4)
            {
                _adp = Helper.GetAdapterInfo(false, _settingsPage, this);
                if (_adp != null)
                    _ipAddressPlc2SecondLinkControl.AddressBytes = _adp.GetAdapterIPAddress();
            }
        }
	}
}
