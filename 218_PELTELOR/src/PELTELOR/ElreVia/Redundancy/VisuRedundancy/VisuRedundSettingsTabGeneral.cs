/*
 * Shows and edits the visualization redundancy settings held in a redundancy object, as one tab of
 * an IRedundancySettingsPage. Values flow two ways. RefreshAll copies the stored packet into the
 * controls while _inReload is set. Each change handler parses its control, compares the value with
 * the packet read without modify, and writes it through a copy opened for modify only when it
 * differs. CheckVisibleAll and its helpers derive visibility and enabled state from the check
 * boxes and are rerun after refreshes. The security group can also start certificate creation with
 * progress reporting, and a walk up the device tree decides whether _chkSld is enabled.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Redundancy.Properties;
using System;
using PELTELOR.ElreVia.RedundancyObject;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    /// <summary>
    /// Links this tab to its online help topic. The class is a UserControl that serves both as the
    /// redundancy settings tab and as an editor page.
    /// </summary>
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/_cds_edt_redundancy_settings_visualization.htm")]
    public class VisuRedundSettingsTabGeneral : UserControl, PELTELOR.ElreVia.Redundancy.IRedundancySettingsTab, PELTELOR.ElreVia.DeviceEditor.IEditorPage
    {
        /// <summary>
        /// Order matters here: _settingsPage must be set before IsHMIDevice and Reload, because
        /// both read the meta object through it. Advanced fields start hidden in every new
        /// instance. The constructor throws ArgumentNullException when the page cannot supply a
        /// meta object.
        /// </summary>
        public VisuRedundSettingsTabGeneral(IRedundancySettingsPage settingsPage)
        {
            InitializeComponent();
            _settingsPage = settingsPage;
            _enableAdvanced = false;
            this._grpAdvanced.Visible = _enableAdvanced;
            _isHMIDevice = IsHMIDevice();
            _chkSld.Enabled = _isHMIDevice;

            // Reload fills the controls from any stored packet before the meta object check runs,
            // so a missing object still causes the throw below.
            Reload();

            _moObj = _settingsPage.GetMetaObject(false);
            if (_moObj == null)
            {
                throw new ArgumentNullException("MetaObject", "Object containing parameters is not present");
            }
            CheckVisibleAll();
        }

        #region IRedundancySettingsTab

        /// <summary>
        /// The tab hands itself to the host as the control to display.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// No icon is supplied, so the host receives null.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Resources.VisuRedundSettingsTabGeneral; }
        }

        /// <summary>
        /// Setting _inReload makes every change handler ignore the events raised while RefreshAll
        /// writes stored values into the controls. Without it, each refreshed field would be
        /// written straight back into the settings.
        /// </summary>
        public void Reload()
        {
            _inReload = true;
            RefreshAll();
            CheckVisibleAll();
            _inReload = false;
        }

        /// <summary>
        /// Does nothing for either bCommit value. The handlers below already write each change into
        /// the settings object as the controls change.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        #endregion

        #region event handler

        /// <summary>
        /// Toggling the box is the only handler that opens the packet for modify even when it does
        /// not exist yet. GetVisuPacket(true, true) creates the visu settings and their TCP part on
        /// first enable.
        /// </summary>
        private void _chkEnaVisuRedund_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                IVisuRedundancySettings visuRedundElement = GetVisuPacket(false, true);
                // A missing packet compares as null, so checking the box on an object without visu
                // settings always counts as a change.
                if (visuRedundElement?.Enabled != this._chkEnaVisuRedund.Checked)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // DoEvents lets the wait cursor appear before the packet is opened or created.
                    Application.DoEvents();
                    try
                    {
                        visuRedundElement = GetVisuPacket(true, true);
                        visuRedundElement.Enabled = this._chkEnaVisuRedund.Checked;
                    }
                    catch
                    {
                        // The box shows what is stored: the flag is kept when only the task
                        // handling after it fails, and stays unchanged when the packet could not
                        // be opened.
                        _inReload = true;
                        this._chkEnaVisuRedund.Checked = visuRedundElement?.Enabled == true;
                        _inReload = false;
                    }
                    Cursor.Current = Cursors.Default;
                    Application.DoEvents();

                    // After a successful enable the packet may be newly created, so RefreshAll
                    // loads its values into the fields. CheckVisibleAll then shows or hides the
                    // groups to match the box.
                    if (visuRedundElement?.Enabled == true)
                    {
                        RefreshAll();
                    }
                    CheckVisibleAll();
                }
            }
        }

        /// <summary>
        /// Input rule shared by the numeric text handlers: on a parse failure the last character is
        /// removed. That assignment raises TextChanged again, so the text shrinks one character at
        /// a time until it parses or is empty. For example "12a" becomes "12" and stores 12, while
        /// "ab" becomes "a" and then "".
        /// </summary>
        private void _txtCmdRep_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                int newValueInt;
                if (Int32.TryParse(_txtCmdRep.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacket(false, true)?.CmdRepeat != newValueInt)
                    {
                        IVisuRedundancySettings visuRedundElement = GetVisuPacket(true, true);
                        // The field is stored as a byte, so larger numbers are clamped. For
                        // example, typing "300" sets the text to "255", which re-enters this
                        // handler, and both passes store 255.
                        if (newValueInt > 255)
                        {
                            newValueInt = 255;
                            _txtCmdRep.Text = newValueInt.ToString();
                        }
                        visuRedundElement.CmdRepeat = (byte)newValueInt;
                    }

                }
                else if (_txtCmdRep.Text.Length > 0)
                {
                    _txtCmdRep.Text = _txtCmdRep.Text.Remove(_txtCmdRep.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Same parse, compare and write pattern as the other numeric fields, for the receive
        /// timeout as a UInt32.
        /// </summary>
        private void _txtRecTimeout_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt32 newValueInt;
                if (UInt32.TryParse(_txtRecTimeout.Text.Trim(), out newValueInt))
                {
                    // The copy opened for modify is requested only when the parsed value differs
                    // from the one read without modify. Re-entrant events that carry the stored
                    // value therefore write nothing.
                    if (GetVisuPacket(false, true)?.RcvTimeout != newValueInt)
                    {
                        GetVisuPacket(true, true).RcvTimeout = newValueInt;
                    }
                }
                else if (_txtRecTimeout.Text.Length > 0)
                {
                    _txtRecTimeout.Text = _txtRecTimeout.Text.Remove(_txtRecTimeout.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Same pattern as the receive timeout, storing TrsTimeout.
        /// </summary>
        private void _txtTrsTimeout_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt32 newValueInt;
                if (UInt32.TryParse(_txtTrsTimeout.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacket(false, true)?.TrsTimeout != newValueInt)
                    {
                        GetVisuPacket(true, true).TrsTimeout = newValueInt;
                    }
                }
                else if (_txtTrsTimeout.Text.Length > 0)
                {
                    _txtTrsTimeout.Text = _txtTrsTimeout.Text.Remove(_txtTrsTimeout.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Same pattern, storing HeartBeatTime as a UInt32.
        /// </summary>
        private void _txtHeartBit_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt32 newValueInt;
                if (UInt32.TryParse(_txtHeartBit.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacket(false, true)?.HeartBeatTime != newValueInt)
                    {
                        GetVisuPacket(true, true).HeartBeatTime = newValueInt;
                    }
                }
                else if (_txtHeartBit.Text.Length > 0)
                {
                    _txtHeartBit.Text = _txtHeartBit.Text.Remove(_txtHeartBit.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Same pattern, storing WebVisuCmdTimeout as a UInt32.
        /// </summary>
        private void _txtWebVisuCmdTimeout_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt32 newValueInt;
                if (UInt32.TryParse(_txtWebVisuCmdTimeout.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacket(false, true)?.WebVisuCmdTimeout != newValueInt)
                    {
                        GetVisuPacket(true, true).WebVisuCmdTimeout = newValueInt;
                    }
                }
                else if (_txtWebVisuCmdTimeout.Text.Length > 0)
                {
                    _txtWebVisuCmdTimeout.Text = _txtWebVisuCmdTimeout.Text.Remove(_txtWebVisuCmdTimeout.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Stores the first switch-over address only while the link configuration box is unchecked.
        /// While it is checked, ChkEnableLinkCfg fills this field from the redundancy settings, and
        /// the check keeps that copied address out of the packet.
        /// </summary>
        private void _ipAddressPlc1SO_FieldChangedEvent(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
        {
            if (!this._inReload)
            {
                if (!this._chkUseLinkCfg.Checked)
                {
                    if (GetVisuPacketTCP(false, true)?.IpAddressSwitchOver1 != this._ipAddressPlc1SO.Text.Trim())
                    {
                        ((IVisuRedundancySettingsTCP)GetVisuPacketTCP(true, true)).IpAddressSwitchOver1 = this._ipAddressPlc1SO.Text.Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Ports parse as UInt16, so input above 65535 fails to parse and loses characters until it
        /// fits. For example "70000" becomes "7000".
        /// </summary>
        private void _txtPortPlc1SO_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt16 newValueInt;
                if (UInt16.TryParse(_txtPortPlc1SO.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacketTCP(false, true)?.PortSwitchOver1 != newValueInt)
                    {
                        ((IVisuRedundancySettingsTCP)GetVisuPacketTCP(true, true)).PortSwitchOver1 = newValueInt;
                    }
                }
                else if (_txtPortPlc1SO.Text.Length > 0)
                {
                    _txtPortPlc1SO.Text = _txtPortPlc1SO.Text.Remove(_txtPortPlc1SO.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Mirror of the first address handler, storing IpAddressSwitchOver2 under the same link
        /// configuration rule.
        /// </summary>
        private void _ipAddressPlc2SO_FieldChangedEvent(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
        {
            if (!this._inReload)
            {
                if (!this._chkUseLinkCfg.Checked)
                {
                    if (GetVisuPacketTCP(false, true)?.IpAddressSwitchOver2 != this._ipAddressPlc2SO.Text.Trim())
                    {
                        ((IVisuRedundancySettingsTCP)GetVisuPacketTCP(true, true)).IpAddressSwitchOver2 = this._ipAddressPlc2SO.Text.Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Same UInt16 port rule as the first switch-over port.
        /// </summary>
        private void _txtPortPlc2SO_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt16 newValueInt;
                if (UInt16.TryParse(_txtPortPlc2SO.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacketTCP(false, true)?.PortSwitchOver2 != newValueInt)
                    {
                        ((IVisuRedundancySettingsTCP)GetVisuPacketTCP(true, true)).PortSwitchOver2 = newValueInt;
                    }
                }
                else if (_txtPortPlc2SO.Text.Length > 0)
                {
                    _txtPortPlc2SO.Text = _txtPortPlc2SO.Text.Remove(_txtPortPlc2SO.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Same pattern, storing ConnLineBreakTimeout in the TCP part of the packet.
        /// </summary>
        private void _txtConnTimeout_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt32 newValueInt;
                if (UInt32.TryParse(_txtConnTimeout.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacketTCP(false, true)?.ConnLineBreakTimeout != newValueInt)
                    {
                        GetVisuPacketTCP(true, true).ConnLineBreakTimeout = newValueInt;
                    }
                }
                else if (_txtConnTimeout.Text.Length > 0)
                {
                    _txtConnTimeout.Text = _txtConnTimeout.Text.Remove(_txtConnTimeout.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Same pattern, storing ConnActiveTimeout in the TCP part of the packet.
        /// </summary>
        private void _txtConnSetupTimeout_TextChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                UInt32 newValueInt;
                if (UInt32.TryParse(_txtConnSetupTimeout.Text.Trim(), out newValueInt))
                {
                    if (GetVisuPacketTCP(false, true)?.ConnActiveTimeout != newValueInt)
                    {
                        GetVisuPacketTCP(true, true).ConnActiveTimeout = newValueInt;
                    }
                }
                else if (_txtConnSetupTimeout.Text.Length > 0)
                {
                    _txtConnSetupTimeout.Text = _txtConnSetupTimeout.Text.Remove(_txtConnSetupTimeout.Text.Length - 1);
                }
            }
        }

        /// <summary>
        /// After storing the flag, the certificate and agent buttons are shown or hidden to match
        /// it.
        /// </summary>
        private void _chkEnaTLS_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                if (GetVisuPacketTCP(false, true)?.UseTLS != this._chkEnaTLS.Checked)
                {
                    GetVisuPacketTCP(true, true).UseTLS = this._chkEnaTLS.Checked;
                    ChkVisibleTLS();
                }
            }
        }

        /// <summary>
        /// After storing the flag, ChkEnableLinkCfg switches the address fields between the values
        /// taken from the redundancy settings and the stored switch-over addresses.
        /// </summary>
        private void _chkUseLinkCfg_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                if (GetVisuPacketTCP(false, true)?.UseRedundParam != this._chkUseLinkCfg.Checked)
                {
                    GetVisuPacketTCP(true, true).UseRedundParam = this._chkUseLinkCfg.Checked;
                    ChkEnableLinkCfg();
                }
            }
        }

        /// <summary>
        /// _chkSld stays disabled on non-HMI devices, as set in the constructor, so this handler
        /// can fire only on HMI devices or through a refresh.
        /// </summary>
        private void _chkSld_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._inReload)
            {
                if (GetVisuPacket(false, true)?.UseSeamlessDwn != this._chkSld.Checked)
                {
                    GetVisuPacket(true, true).UseSeamlessDwn = this._chkSld.Checked;
                }
            }
        }
        /// <summary>
        /// Both address buttons share this handler and tell themselves apart by sender. The bool
        /// passed to Helper.GetAdapterInfo is false for the first address and true for the second.
        /// A null result leaves the field unchanged.
        /// </summary>
        private void _btnGetAdapter_Click(object sender, EventArgs e)
        {
            IAdapterInfo ai;
            if (sender == _btnGetAdapter1)
            {
                ai = Helper.GetAdapterInfo(false, this._settingsPage, this);
                if (ai != null)
                {
                    _ipAddressPlc1SO.AddressBytes = ai.GetAdapterIPAddress();
                }
            }
            else if (sender == _btnGetAdapter2)
            {
                ai = Helper.GetAdapterInfo(true, this._settingsPage, this);
                if (ai != null)
                {
                    _ipAddressPlc2SO.AddressBytes = ai.GetAdapterIPAddress();
                }
            }
        }

        private void _btnView_Click(object sender, EventArgs e)
        {
            ViewCertificates viewCertificatesDialog = new ViewCertificates();
            viewCertificatesDialog.ShowDialog(this);
        }

        /// <summary>
        /// The dialog opens with the last confirmed key length and validity, 3072 and 365 on a new
        /// tab. Those values are kept only when the dialog returns OK, and only then are
        /// certificates created.
        /// </summary>
        private void _btnGenerate_Click(object sender, EventArgs e)
        {
            CreateCertificatesDialog createCertificatesDialog = new CreateCertificatesDialog();
            createCertificatesDialog.KeyLength = _keyLength;
            createCertificatesDialog.Validity = _validity;
            if(createCertificatesDialog.ShowDialog(this) == DialogResult.OK)
            {
                _keyLength = createCertificatesDialog.KeyLength;
                _validity = createCertificatesDialog.Validity;
                CreateCertificates();
            }

        }

        /// <summary>
        /// The advanced flag lives only in this control and is not stored in the settings.
        /// Unchecking it hides the group without changing any value.
        /// </summary>
        private void _chkAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            _enableAdvanced = _chkAdvanced.Checked;
            ChkVisibleAdvanced();
        }

        /// <summary>
        /// Runs only when the command manager implements ICommandManager2. The command is looked up
        /// by its fixed GUID and run as a batch with the argument "Devices". A missing command does
        /// nothing, and any exception is swallowed.
        /// </summary>
        private void _btnSecureAgent_Click(object sender, EventArgs e)
        {
            if (APEnvironment.Engine.CommandManager is ICommandManager2)
            {
                try
                {
                    PELTELOR.ElreVia.Core.Commands.ICommand command = APEnvironment.Engine.CommandManager.GetCommand(new Guid("{F3812737-3D28-455F-81E0-F85FCD212ABA}"));
                    if (command != null)
                    {
                        command.ExecuteBatch(new string[] { "Devices" });
                    }
                }
                catch { }
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Every group follows the master enable box. _grpAdvanced is set here and then corrected
        /// by ChkVisibleAdvanced, so it appears only when both boxes are checked.
        /// </summary>
        private void CheckVisibleAll()
        {
            _grpSwitchOverIP.Visible = _chkEnaVisuRedund.Checked;
            _grpSecurity.Visible = _chkEnaVisuRedund.Checked;
            _grpTimeout.Visible = _chkEnaVisuRedund.Checked;
            _grpAdvanced.Visible = _chkEnaVisuRedund.Checked;
            _grpOptions.Visible = _chkEnaVisuRedund.Checked;
            _chkAdvanced.Visible = _chkEnaVisuRedund.Checked;

            ChkVisibleTLS();
            ChkEnableLinkCfg();
            ChkVisibleAdvanced();
        }

        /// <summary>
        /// The three security buttons are visible exactly when TLS is checked.
        /// </summary>
        private void ChkVisibleTLS()
        {
            _btnSecureAgent.Visible = this._chkEnaTLS.Checked;
            _btnView.Visible = this._chkEnaTLS.Checked;
            _btnGenerate.Visible = this._chkEnaTLS.Checked;
        }

        private void ChkVisibleAdvanced()
        {
            _grpAdvanced.Visible = (_chkEnaVisuRedund.Checked && _enableAdvanced);
        }

        /// <summary>
        /// When link configuration is checked, the manual address controls are disabled and show
        /// the first-link addresses from the redundancy settings crosswise: switch-over 1 shows
        /// IpAddressPlc2FirstLink and switch-over 2 shows IpAddressPlc1FirstLink.
        /// </summary>
        private void ChkEnableLinkCfg()
        {
            this._ipAddressPlc1SO.Enabled = !this._chkUseLinkCfg.Checked;
            this._btnGetAdapter1.Enabled = !this._chkUseLinkCfg.Checked;
            this._lbAddressPlc1SO.Enabled = !this._chkUseLinkCfg.Checked;
            this._ipAddressPlc2SO.Enabled = !this._chkUseLinkCfg.Checked;
            this._btnGetAdapter2.Enabled = !this._chkUseLinkCfg.Checked;
            this._lbAddressPlc2SO.Enabled = !this._chkUseLinkCfg.Checked;

            if (this._chkUseLinkCfg.Checked)
            {
                IRedundancySettings link = GetRedundancySettings();
                if (link != null)
                {
                    this._ipAddressPlc1SO.Text = link.IpAddressPlc2FirstLink;
                    this._ipAddressPlc2SO.Text = link.IpAddressPlc1FirstLink;
                }
            }
            else
            {
                // Restoring the stored addresses sets _inReload so the field events do not write
                // them back. GetVisuPacketTCP(false, false) never creates a packet, so nothing is
                // shown when none exists.
                _inReload = true;
                IVisuRedundancySettingsTCP visuRedundPacketTCP = GetVisuPacketTCP(false, false);
                if (visuRedundPacketTCP != null)
                {
                    this._ipAddressPlc1SO.Text = visuRedundPacketTCP.IpAddressSwitchOver1;
                    this._ipAddressPlc2SO.Text = visuRedundPacketTCP.IpAddressSwitchOver2;
                }
                _inReload = false;
            }
        }

        /// <summary>
        /// Returns the base redundancy settings, or null when there is no meta object or its object
        /// is not an IRedundancyObject.
        /// </summary>
        private IRedundancySettings GetRedundancySettings()
        {
            IRedundancySettings settings = null;
            IMetaObject moObj = _settingsPage.GetMetaObject(false);
            if (moObj != null && moObj.Object is IRedundancyObject)
            {
                settings = (moObj.Object as IRedundancyObject).Settings;
            }
            return settings;
        }

        /// <summary>
        /// Returns null unless the object is an IRedundancyObject5 whose settings are
        /// IRedundancySettings6. When create is true and no visu settings exist, both the visu
        /// packet and its TCP part are created, whatever the value of modify.
        /// </summary>
        private IVisuRedundancySettings GetVisuPacket(bool modify, bool create = true)
        {
            IVisuRedundancySettings visuRedundPacket = null;
            IMetaObject moObj = _settingsPage.GetMetaObject(modify);
            if (moObj != null)
            {
                if (moObj.Object is IRedundancyObject5 redObj)
                {
                    if (redObj.Settings is IRedundancySettings6 settings)
                    {
                        if (settings.VisuSettings == null && create)
                        {
                            settings.VisuSettings = settings.CreateVisuSettings(redObj);
                            settings.VisuSettings.CreateVisuSettingsTCP();
                        }
                        visuRedundPacket = settings.VisuSettings;
                    }
                }
            }
            return visuRedundPacket;
        }

        /// <summary>
        /// Returns null whenever GetVisuPacket does. Otherwise it returns the packet's TCP part.
        /// </summary>
        private IVisuRedundancySettingsTCP GetVisuPacketTCP(bool modify, bool create = true)
        {
            IVisuRedundancySettingsTCP visuRedundPacketTCP = null;
            IVisuRedundancySettings visuRedundPacket = GetVisuPacket(modify, create);
            if (visuRedundPacket != null)
            {
                visuRedundPacketTCP = visuRedundPacket.TCPSettings;
            }
            return visuRedundPacketTCP;
        }

        /// <summary>
        /// Does nothing when no packet exists, so the controls keep their current contents. With a
        /// packet, every field is overwritten, including the check boxes whose handlers are muted
        /// only by the caller's _inReload.
        /// </summary>
        private void RefreshAll()
        {
            IVisuRedundancySettings visuRedundPacket = GetVisuPacket(false, false);
            if (visuRedundPacket != null)
            {
                this._chkEnaVisuRedund.Checked = visuRedundPacket.Enabled;
                this._txtCmdRep.Text = visuRedundPacket.CmdRepeat.ToString();
                this._txtHeartBit.Text = visuRedundPacket.HeartBeatTime.ToString();
                this._txtRecTimeout.Text = visuRedundPacket.RcvTimeout.ToString();
                this._txtTrsTimeout.Text = visuRedundPacket.TrsTimeout.ToString();
                this._txtWebVisuCmdTimeout.Text = visuRedundPacket.WebVisuCmdTimeout.ToString();
                this._chkSld.Checked = visuRedundPacket.UseSeamlessDwn;
                IVisuRedundancySettingsTCP visuRedundPacketTCP = GetVisuPacketTCP(false, true);
                this._ipAddressPlc1SO.Text = visuRedundPacketTCP.IpAddressSwitchOver1;
                this._txtPortPlc1SO.Text = visuRedundPacketTCP.PortSwitchOver1.ToString();
                this._ipAddressPlc2SO.Text = visuRedundPacketTCP.IpAddressSwitchOver2;
                this._txtPortPlc2SO.Text = visuRedundPacketTCP.PortSwitchOver2.ToString();
                this._txtConnTimeout.Text = visuRedundPacketTCP.ConnLineBreakTimeout.ToString();
                this._txtConnSetupTimeout.Text = visuRedundPacketTCP.ConnActiveTimeout.ToString();
                this._chkEnaTLS.Checked = visuRedundPacketTCP.UseTLS;
                this._chkUseLinkCfg.Checked = visuRedundPacketTCP.UseRedundParam;
            }
        }

        /// <summary>
        /// Walks up the parent chain from the object's stub in the primary project. It returns true
        /// at the first device whose first category equals HmiDeviceCategory. It returns false at
        /// an empty parent GUID, when a parent cannot be read, or when no stub exists.
        /// </summary>
        private bool IsHMIDevice()
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObj = this._settingsPage.GetMetaObject(false);
            IMetaObjectStub plcLogMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaObj.ObjectGuid);
            if (plcLogMos != null)
            {
                Guid guid = plcLogMos.ParentObjectGuid;
                while (guid != Guid.Empty)
                {
                    IMetaObject pmo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                    if (pmo == null)
                    {
                        return false;
                    }
                    if (pmo.Object is DeviceObject.IDeviceObject && ((DeviceObject.IDeviceObject)pmo.Object).DeviceInfo.Categories[0] == HmiDeviceCategory)
                    {
                        return true;
                    }
                    guid = pmo.ParentObjectGuid;
                }
            }
            return false;
        }

        /// <summary>
        /// Signature of the step callback that certificate creation uses to report each task name.
        /// </summary>
        public delegate void SetNewtaskCallBack(string task);

        /// <summary>
        /// Creation is declared to the progress service as 6 steps. SetNewtask relays each step and
        /// checks for an abort, so _progCallback and _createCert must be set before
        /// CreateNewSelfSignedCert runs. On failure, the message it returns is shown as an error.
        /// </summary>
        private void CreateCertificates()
        {
            _createCert = new CreateCertificates();

            this.UseWaitCursor = true;
            Application.DoEvents();
            _progCallback = APEnvironment.Engine.StartLengthyOperation() as PELTELOR.ElreVia.Core.IProgressCallback2;
            _progCallback.Abortable = true;
            _progCallback.NextTask(PELTELOR.ElreVia.Redundancy.Properties.Resources.ProgBarCreateCert, 6, PELTELOR.ElreVia.Redundancy.Properties.Resources.ProgBarSteps);
            string message;
            bool res = _createCert.CreateNewSelfSignedCert(_keyLength, _validity, new SetNewtaskCallBack(SetNewtask), out message, false);
            _progCallback.Finish();
            this.UseWaitCursor = false;
            Application.DoEvents();
            if (!res)
            {
                APEnvironment.MessageService.Error(message, "CreateNewSelfSignedCert");
            }
        }

        /// <summary>
        /// Called once per step by the certificate creator. When the user has asked to abort, the
        /// creator is told to stop, and creation then ends through its normal return.
        /// </summary>
        private void SetNewtask(string task)
        {
            _progCallback.TaskProgress(task);
            if (_progCallback.Aborting)
            {
                _createCert?.AbortCreateCert();
            }
        }

        /// <summary>
        /// Compared with the first entry of a device's Categories in IsHMIDevice.
        /// </summary>
        private const uint HmiDeviceCategory = 4101;

        private PELTELOR.ElreVia.Redundancy.IRedundancySettingsPage _settingsPage = null;
        private PELTELOR.ElreVia.Core.Objects.IMetaObject _moObj = null;
        private PELTELOR.ElreVia.Core.IProgressCallback2 _progCallback;
        private CreateCertificates _createCert;
        /// <summary>
        /// True while the controls are written from code. Change handlers return at once while it
        /// is set.
        /// </summary>
        private bool _inReload;
        /// <summary>
        /// Validity and key length persist across dialog openings for the lifetime of this tab
        /// only.
        /// </summary>
        private uint _validity = 365;
        private uint _keyLength = 3072;
        private bool _enableAdvanced;
        /// <summary>
        /// Computed once in the constructor. It is not rechecked when the device tree changes
        /// later.
        /// </summary>
        private bool _isHMIDevice;

        /// <summary>
        /// Releases the component container that owns the tooltip, then the control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies the localized layout and texts from the resource file, and
        /// wires the handlers above. Both address fields start with four zero bytes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisuRedundSettingsTabGeneral));
            this._chkEnaVisuRedund = new System.Windows.Forms.CheckBox();
            this._grpSwitchOverIP = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._btnGetAdapter2 = new System.Windows.Forms.Button();
            this._btnGetAdapter1 = new System.Windows.Forms.Button();
            this._chkUseLinkCfg = new System.Windows.Forms.CheckBox();
            this._txtPortPlc2SO = new System.Windows.Forms.TextBox();
            this._txtPortPlc1SO = new System.Windows.Forms.TextBox();
            this._lbAddressPlc1SO = new System.Windows.Forms.Label();
            this._ipAddressPlc2SO = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._lbAddressPlc2SO = new System.Windows.Forms.Label();
            this._ipAddressPlc1SO = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._tt = new System.Windows.Forms.ToolTip(this.components);
            this._txtRecTimeout = new System.Windows.Forms.TextBox();
            this._txtTrsTimeout = new System.Windows.Forms.TextBox();
            this._txtCmdRep = new System.Windows.Forms.TextBox();
            this._txtHeartBit = new System.Windows.Forms.TextBox();
            this._chkEnaTLS = new System.Windows.Forms.CheckBox();
            this._txtWebVisuCmdTimeout = new System.Windows.Forms.TextBox();
            this._txtConnSetupTimeout = new System.Windows.Forms.TextBox();
            this._txtConnTimeout = new System.Windows.Forms.TextBox();
            this._chkSld = new System.Windows.Forms.CheckBox();
            this._btnGenerate = new System.Windows.Forms.Button();
            this._btnView = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this._grpSecurity = new System.Windows.Forms.GroupBox();
            this._btnSecureAgent = new System.Windows.Forms.Button();
            this._grpTimeout = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._grpAdvanced = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._chkAdvanced = new System.Windows.Forms.CheckBox();
            this._grpOptions = new System.Windows.Forms.GroupBox();
            this._grpSwitchOverIP.SuspendLayout();
            this._grpSecurity.SuspendLayout();
            this._grpTimeout.SuspendLayout();
            this._grpAdvanced.SuspendLayout();
            this._grpOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // _chkEnaVisuRedund
            // 
            resources.ApplyResources(this._chkEnaVisuRedund, "_chkEnaVisuRedund");
            this._chkEnaVisuRedund.Name = "_chkEnaVisuRedund";
            this._tt.SetToolTip(this._chkEnaVisuRedund, resources.GetString("_chkEnaVisuRedund.ToolTip"));
            this._chkEnaVisuRedund.UseVisualStyleBackColor = true;
            this._chkEnaVisuRedund.CheckedChanged += new System.EventHandler(this._chkEnaVisuRedund_CheckedChanged);
            // 
            // _grpSwitchOverIP
            // 
            this._grpSwitchOverIP.Controls.Add(this.label2);
            this._grpSwitchOverIP.Controls.Add(this.label1);
            this._grpSwitchOverIP.Controls.Add(this._btnGetAdapter2);
            this._grpSwitchOverIP.Controls.Add(this._btnGetAdapter1);
            this._grpSwitchOverIP.Controls.Add(this._chkUseLinkCfg);
            this._grpSwitchOverIP.Controls.Add(this._txtPortPlc2SO);
            this._grpSwitchOverIP.Controls.Add(this._txtPortPlc1SO);
            this._grpSwitchOverIP.Controls.Add(this._lbAddressPlc1SO);
            this._grpSwitchOverIP.Controls.Add(this._ipAddressPlc2SO);
            this._grpSwitchOverIP.Controls.Add(this._lbAddressPlc2SO);
            this._grpSwitchOverIP.Controls.Add(this._ipAddressPlc1SO);
            resources.ApplyResources(this._grpSwitchOverIP, "_grpSwitchOverIP");
            this._grpSwitchOverIP.Name = "_grpSwitchOverIP";
            this._grpSwitchOverIP.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _btnGetAdapter2
            // 
            resources.ApplyResources(this._btnGetAdapter2, "_btnGetAdapter2");
            this._btnGetAdapter2.Name = "_btnGetAdapter2";
            this._tt.SetToolTip(this._btnGetAdapter2, resources.GetString("_btnGetAdapter2.ToolTip"));
            this._btnGetAdapter2.UseVisualStyleBackColor = true;
            this._btnGetAdapter2.Click += new System.EventHandler(this._btnGetAdapter_Click);
            // 
            // _btnGetAdapter1
            // 
            resources.ApplyResources(this._btnGetAdapter1, "_btnGetAdapter1");
            this._btnGetAdapter1.Name = "_btnGetAdapter1";
            this._tt.SetToolTip(this._btnGetAdapter1, resources.GetString("_btnGetAdapter1.ToolTip"));
            this._btnGetAdapter1.UseVisualStyleBackColor = true;
            this._btnGetAdapter1.Click += new System.EventHandler(this._btnGetAdapter_Click);
            // 
            // _chkUseLinkCfg
            // 
            resources.ApplyResources(this._chkUseLinkCfg, "_chkUseLinkCfg");
            this._chkUseLinkCfg.Name = "_chkUseLinkCfg";
            this._tt.SetToolTip(this._chkUseLinkCfg, resources.GetString("_chkUseLinkCfg.ToolTip"));
            this._chkUseLinkCfg.UseVisualStyleBackColor = true;
            this._chkUseLinkCfg.CheckedChanged += new System.EventHandler(this._chkUseLinkCfg_CheckedChanged);
            // 
            // _txtPortPlc2SO
            // 
            resources.ApplyResources(this._txtPortPlc2SO, "_txtPortPlc2SO");
            this._txtPortPlc2SO.Name = "_txtPortPlc2SO";
            this._tt.SetToolTip(this._txtPortPlc2SO, resources.GetString("_txtPortPlc2SO.ToolTip"));
            this._txtPortPlc2SO.TextChanged += new System.EventHandler(this._txtPortPlc2SO_TextChanged);
            // 
            // _txtPortPlc1SO
            // 
            resources.ApplyResources(this._txtPortPlc1SO, "_txtPortPlc1SO");
            this._txtPortPlc1SO.Name = "_txtPortPlc1SO";
            this._tt.SetToolTip(this._txtPortPlc1SO, resources.GetString("_txtPortPlc1SO.ToolTip"));
            this._txtPortPlc1SO.TextChanged += new System.EventHandler(this._txtPortPlc1SO_TextChanged);
            // 
            // _lbAddressPlc1SO
            // 
            resources.ApplyResources(this._lbAddressPlc1SO, "_lbAddressPlc1SO");
            this._lbAddressPlc1SO.Name = "_lbAddressPlc1SO";
            this._tt.SetToolTip(this._lbAddressPlc1SO, resources.GetString("_lbAddressPlc1SO.ToolTip"));
            // 
            // _ipAddressPlc2SO
            // 
            this._ipAddressPlc2SO.AddressBytes = new byte[4];
            this._ipAddressPlc2SO.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc2SO, "_ipAddressPlc2SO");
            this._ipAddressPlc2SO.Name = "_ipAddressPlc2SO";
            this._ipAddressPlc2SO.ReadOnly = false;
            this._tt.SetToolTip(this._ipAddressPlc2SO, resources.GetString("_ipAddressPlc2SO.ToolTip"));
            this._ipAddressPlc2SO.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipAddressPlc2SO_FieldChangedEvent);

            // 
            // _lbAddressPlc2SO
            // 
            resources.ApplyResources(this._lbAddressPlc2SO, "_lbAddressPlc2SO");
            this._lbAddressPlc2SO.Name = "_lbAddressPlc2SO";
            this._tt.SetToolTip(this._lbAddressPlc2SO, resources.GetString("_lbAddressPlc2SO.ToolTip"));
            // 
            // _ipAddressPlc1SO
            // 
            this._ipAddressPlc1SO.AddressBytes = new byte[4];
            this._ipAddressPlc1SO.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc1SO, "_ipAddressPlc1SO");
            this._ipAddressPlc1SO.Name = "_ipAddressPlc1SO";
            this._ipAddressPlc1SO.ReadOnly = false;
            this._tt.SetToolTip(this._ipAddressPlc1SO, resources.GetString("_ipAddressPlc1SO.ToolTip"));
            this._ipAddressPlc1SO.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipAddressPlc1SO_FieldChangedEvent);

            // 
            // _txtRecTimeout
            // 
            resources.ApplyResources(this._txtRecTimeout, "_txtRecTimeout");
            this._txtRecTimeout.Name = "_txtRecTimeout";
            this._tt.SetToolTip(this._txtRecTimeout, resources.GetString("_txtRecTimeout.ToolTip"));
            this._txtRecTimeout.TextChanged += new System.EventHandler(this._txtRecTimeout_TextChanged);
            // 
            // _txtTrsTimeout
            // 
            resources.ApplyResources(this._txtTrsTimeout, "_txtTrsTimeout");
            this._txtTrsTimeout.Name = "_txtTrsTimeout";
            this._tt.SetToolTip(this._txtTrsTimeout, resources.GetString("_txtTrsTimeout.ToolTip"));
            this._txtTrsTimeout.TextChanged += new System.EventHandler(this._txtTrsTimeout_TextChanged);
            // 
            // _txtCmdRep
            // 
            resources.ApplyResources(this._txtCmdRep, "_txtCmdRep");
            this._txtCmdRep.Name = "_txtCmdRep";
            this._tt.SetToolTip(this._txtCmdRep, resources.GetString("_txtCmdRep.ToolTip"));
            this._txtCmdRep.TextChanged += new System.EventHandler(this._txtCmdRep_TextChanged);
            // 
            // _txtHeartBit
            // 
            resources.ApplyResources(this._txtHeartBit, "_txtHeartBit");
            this._txtHeartBit.Name = "_txtHeartBit";
            this._tt.SetToolTip(this._txtHeartBit, resources.GetString("_txtHeartBit.ToolTip"));
            this._txtHeartBit.TextChanged += new System.EventHandler(this._txtHeartBit_TextChanged);
            // 
            // _chkEnaTLS
            // 
            resources.ApplyResources(this._chkEnaTLS, "_chkEnaTLS");
            this._chkEnaTLS.Name = "_chkEnaTLS";
            this._tt.SetToolTip(this._chkEnaTLS, resources.GetString("_chkEnaTLS.ToolTip"));
            this._chkEnaTLS.UseVisualStyleBackColor = true;
            this._chkEnaTLS.CheckedChanged += new System.EventHandler(this._chkEnaTLS_CheckedChanged);
            // 
            // _txtWebVisuCmdTimeout
            // 
            resources.ApplyResources(this._txtWebVisuCmdTimeout, "_txtWebVisuCmdTimeout");
            this._txtWebVisuCmdTimeout.Name = "_txtWebVisuCmdTimeout";
            this._tt.SetToolTip(this._txtWebVisuCmdTimeout, resources.GetString("_txtWebVisuCmdTimeout.ToolTip"));
            this._txtWebVisuCmdTimeout.TextChanged += new System.EventHandler(this._txtWebVisuCmdTimeout_TextChanged);
            // 
            // _txtConnSetupTimeout
            // 
            resources.ApplyResources(this._txtConnSetupTimeout, "_txtConnSetupTimeout");
            this._txtConnSetupTimeout.Name = "_txtConnSetupTimeout";
            this._tt.SetToolTip(this._txtConnSetupTimeout, resources.GetString("_txtConnSetupTimeout.ToolTip"));
            this._txtConnSetupTimeout.TextChanged += new System.EventHandler(this._txtConnSetupTimeout_TextChanged);
            // 
            // _txtConnTimeout
            // 
            resources.ApplyResources(this._txtConnTimeout, "_txtConnTimeout");
            this._txtConnTimeout.Name = "_txtConnTimeout";
            this._tt.SetToolTip(this._txtConnTimeout, resources.GetString("_txtConnTimeout.ToolTip"));
            this._txtConnTimeout.TextChanged += new System.EventHandler(this._txtConnTimeout_TextChanged);
            // 
            // _chkSld
            // 
            resources.ApplyResources(this._chkSld, "_chkSld");
            this._chkSld.Name = "_chkSld";
            this._tt.SetToolTip(this._chkSld, resources.GetString("_chkSld.ToolTip"));
            this._chkSld.UseVisualStyleBackColor = true;
            this._chkSld.CheckedChanged += new System.EventHandler(this._chkSld_CheckedChanged);
            // 
            // _btnGenerate
            // 
            resources.ApplyResources(this._btnGenerate, "_btnGenerate");
            this._btnGenerate.Name = "_btnGenerate";
            this._tt.SetToolTip(this._btnGenerate, resources.GetString("_btnGenerate.ToolTip"));
            this._btnGenerate.UseVisualStyleBackColor = true;
            this._btnGenerate.Click += new System.EventHandler(this._btnGenerate_Click);
            // 
            // _btnView
            // 
            resources.ApplyResources(this._btnView, "_btnView");
            this._btnView.Name = "_btnView";
            this._tt.SetToolTip(this._btnView, resources.GetString("_btnView.ToolTip"));
            this._btnView.UseVisualStyleBackColor = true;
            this._btnView.Click += new System.EventHandler(this._btnView_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _grpSecurity
            // 
            this._grpSecurity.Controls.Add(this._btnGenerate);
            this._grpSecurity.Controls.Add(this._btnSecureAgent);
            this._grpSecurity.Controls.Add(this._btnView);
            this._grpSecurity.Controls.Add(this._chkEnaTLS);
            resources.ApplyResources(this._grpSecurity, "_grpSecurity");
            this._grpSecurity.Name = "_grpSecurity";
            this._grpSecurity.TabStop = false;
            // 
            // _btnSecureAgent
            // 
            this._btnSecureAgent.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this._btnSecureAgent, "_btnSecureAgent");
            this._btnSecureAgent.Name = "_btnSecureAgent";
            this._btnSecureAgent.UseVisualStyleBackColor = true;
            this._btnSecureAgent.Click += new System.EventHandler(this._btnSecureAgent_Click);
            // 
            // _grpTimeout
            // 
            this._grpTimeout.Controls.Add(this.label3);
            this._grpTimeout.Controls.Add(this._txtRecTimeout);
            this._grpTimeout.Controls.Add(this.label4);
            this._grpTimeout.Controls.Add(this._txtTrsTimeout);
            resources.ApplyResources(this._grpTimeout, "_grpTimeout");
            this._grpTimeout.Name = "_grpTimeout";
            this._grpTimeout.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _grpAdvanced
            // 
            this._grpAdvanced.Controls.Add(this.label5);
            this._grpAdvanced.Controls.Add(this._txtWebVisuCmdTimeout);
            this._grpAdvanced.Controls.Add(this.label9);
            this._grpAdvanced.Controls.Add(this._txtConnSetupTimeout);
            this._grpAdvanced.Controls.Add(this.label6);
            this._grpAdvanced.Controls.Add(this._txtCmdRep);
            this._grpAdvanced.Controls.Add(this.label7);
            this._grpAdvanced.Controls.Add(this._txtHeartBit);
            this._grpAdvanced.Controls.Add(this.label8);
            this._grpAdvanced.Controls.Add(this._txtConnTimeout);
            resources.ApplyResources(this._grpAdvanced, "_grpAdvanced");
            this._grpAdvanced.Name = "_grpAdvanced";
            this._grpAdvanced.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _chkAdvanced
            // 
            resources.ApplyResources(this._chkAdvanced, "_chkAdvanced");
            this._chkAdvanced.Name = "_chkAdvanced";
            this._chkAdvanced.UseVisualStyleBackColor = true;
            this._chkAdvanced.CheckedChanged += new System.EventHandler(this._chkAdvanced_CheckedChanged);
            // 
            // _grpOptions
            // 
            this._grpOptions.Controls.Add(this._chkSld);
            resources.ApplyResources(this._grpOptions, "_grpOptions");
            this._grpOptions.Name = "_grpOptions";
            this._grpOptions.TabStop = false;
            // 
            // VisuRedundSettingsTabGeneral
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._grpOptions);
            this.Controls.Add(this._grpTimeout);
            this.Controls.Add(this._grpAdvanced);
            this.Controls.Add(this._chkAdvanced);
            this.Controls.Add(this._grpSecurity);
            this.Controls.Add(this._grpSwitchOverIP);
            this.Controls.Add(this._chkEnaVisuRedund);
            this.Name = "VisuRedundSettingsTabGeneral";
            this._grpSwitchOverIP.ResumeLayout(false);
            this._grpSwitchOverIP.PerformLayout();
            this._grpSecurity.ResumeLayout(false);
            this._grpSecurity.PerformLayout();
            this._grpTimeout.ResumeLayout(false);
            this._grpTimeout.PerformLayout();
            this._grpAdvanced.ResumeLayout(false);
            this._grpAdvanced.PerformLayout();
            this._grpOptions.ResumeLayout(false);
            this._grpOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Container that owns non-control components such as _tt, so Dispose can release them
        /// together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Master switch: its state drives the visibility of every group on the tab.
        /// </summary>
        private System.Windows.Forms.CheckBox _chkEnaVisuRedund;
        private System.Windows.Forms.GroupBox _grpSwitchOverIP;
        private System.Windows.Forms.Label _lbAddressPlc1SO;
        private System.Windows.Forms.ToolTip _tt;
        /// <summary>
        /// The address fields raise FieldChangedEvent rather than TextChanged, and their handlers
        /// write only while _chkUseLinkCfg is unchecked.
        /// </summary>
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc2SO;
        private System.Windows.Forms.Label _lbAddressPlc2SO;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc1SO;
        private System.Windows.Forms.TextBox _txtPortPlc2SO;
        private System.Windows.Forms.TextBox _txtPortPlc1SO;
        private System.Windows.Forms.GroupBox _grpSecurity;
        private System.Windows.Forms.CheckBox _chkEnaTLS;
        private System.Windows.Forms.CheckBox _chkUseLinkCfg;
        private System.Windows.Forms.Button _btnGetAdapter1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button _btnGetAdapter2;
        private System.Windows.Forms.Button _btnSecureAgent;
        private System.Windows.Forms.Button _btnView;
        private System.Windows.Forms.GroupBox _grpTimeout;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _txtRecTimeout;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _txtTrsTimeout;
        private System.Windows.Forms.GroupBox _grpAdvanced;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox _txtConnSetupTimeout;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox _txtCmdRep;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox _txtHeartBit;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox _txtConnTimeout;
        /// <summary>
        /// View-only toggle that pairs with _enableAdvanced. It has no counterpart in the stored
        /// settings.
        /// </summary>
        private System.Windows.Forms.CheckBox _chkAdvanced;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _txtWebVisuCmdTimeout;
        private System.Windows.Forms.GroupBox _grpOptions;
        private System.Windows.Forms.CheckBox _chkSld;
        /// <summary>
        /// Visible only while TLS is checked. It opens the certificate dialog and then runs
        /// CreateCertificates.
        /// </summary>
        private System.Windows.Forms.Button _btnGenerate;
        #endregion
    }
}
