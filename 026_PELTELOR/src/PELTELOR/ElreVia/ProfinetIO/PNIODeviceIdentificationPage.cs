/*
 * Binds a PROFINET identification editor page to a model: station name, IP address, subnet mask
 * and gateway for every mode, plus address-range defaults and a watchdog for a master. One of the
 * three register overloads must run first, because it picks the model, sets which controls are
 * visible and creates the UpdateHandler that Reload, Save and unregister rely on. Control events
 * copy user edits into the model only while updateGui is false. Model PropertyChanged events call
 * DisplayModelValues, which raises updateGui while it writes values back, so those writes do not
 * loop. ValidateInput runs an IPSuiteValidator against the editor's PN config and shows the
 * results through the error provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO
{
    #region Properties Pages, Pr√§senz IO Editor
    /// <summary>
    /// Editor page for name and mac of an PROFINET device
    /// </summary>
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_controller_general.htm")]
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/pnio_master_parameters.htm")]
    [AssociatedOnlineHelpTopic("core.deviceeditorprofinetio.editor.chm::/pnio_master_parameters.htm")]	// For backwards compatibility
    public partial class PNIODeviceIdentificationPage : UserControl, IEditorPage, IEditorPageAppearance, IVisibleEditor
    {
        /// <summary>
        /// The model the shared fields bind to. It refers to masterModel, slaveModel or a
        /// DeviceModel, depending on which register overload ran.
        /// </summary>
        private IdentificationModel identModel;
        private SlaveModel slaveModel;
        private MasterModel masterModel;
        /// <summary>
        /// True while DisplayModelValues writes model values into controls. Every control handler
        /// checks it, so those programmatic writes are not written back into the model.
        /// </summary>
        private bool updateGui;

        private UpdateHandler updateHandler;
        /// <summary>
        /// Only the master and slave overloads set this. The device overload leaves it null, so
        /// ValidateInput builds no validator on that path.
        /// </summary>
        private PNIOMasterConfigConnectorEditorBase masterConfigEditor;
        /// <summary>
        /// Kept between calls. It is rebuilt only when the editor returns a config, otherwise the
        /// last validator built is reused.
        /// </summary>
        private IPSuiteValidator ipSuiteValidator;
        private bool _IsHidden = false;
        private string _PageName = string.Empty;

        /// <summary>
        /// standard ctor
        /// </summary>
        public PNIODeviceIdentificationPage()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// register page for PNIOMasterEditor
        /// </summary>
        /// <param name="editor"></param>
        internal void register(PNIOMasterConnectorEditor editor)
        {
            masterConfigEditor = editor;
            _PageName = Strings.PNIOMasterParametersPage;
            // tune for master, add missing settings
            _numWdTime.Minimum = 0;
            _numWdTime.Maximum = 65535;
            _numWdTime.Increment = 10;
            _tbMACAdr.Visible = false;
            _lblMACAddress.Visible = false;
            _watchdogGroup.Visible = true;
            _AddressGroup.Visible = true;

            masterModel = new MasterModel();
            // slaveModel is set only by the slave overload, so on a fresh page identModel becomes
            // the master model.
            if (slaveModel != null)
                identModel = slaveModel;
            else
                identModel = masterModel;

            updateHandler = new UpdateHandler(editor, masterModel);
            // Any model property change refreshes every control and then revalidates.
            masterModel.PropertyChanged += (d, e) =>
            {
                DisplayModelValues();
                ValidateInput();
            };
            // The shared handlers feed identModel, and the master-only handlers are attached only
            // on this path.
            InitSlaveEvents();
            InitMasterEvents();
        }

        /// <summary>
        /// register page for PNIOSlaveEditor
        /// </summary>
        /// <param name="editor"></param>
        internal void register(PNIOSlaveConnectorEditor editor)
        {
            masterConfigEditor = editor;
            _PageName = Strings.PNIOIdentificationPage_Name;
            // tune for slave, hide addressing settings
            _tbMACAdr.Visible = true;
            _lblMACAddress.Visible = true;
            _watchdogGroup.Visible = false;
            _AddressGroup.Visible = false;

            // Both fields point to the same SlaveModel. With masterModel left null,
            // DisplayModelValues shows the MAC address.
            identModel = slaveModel = new SlaveModel();
            updateHandler = new UpdateHandler(editor, slaveModel);
            slaveModel.PropertyChanged += (d, e) =>
            {
                DisplayModelValues();
                ValidateInput();
            };
            InitSlaveEvents();
        }

        /// <summary>
        /// register page for PNIODeviceEditor
        /// </summary>
        /// <param name="editor"></param>
        internal void register(PNIODeviceConnectorEditor editor)
        {
            _PageName = Strings.PNIOIdentificationPage_Name;
            // tune for slave, hide addressing settings
            _tbMACAdr.Visible = false;
            _lblMACAddress.Visible = false;
            _watchdogGroup.Visible = false;
            _AddressGroup.Visible = false;

            // Device pages attach only the shared handlers, and their PropertyChanged handler only
            // refreshes the display.
            identModel = new DeviceModel();
            updateHandler = new UpdateHandler(editor, identModel);
            identModel.PropertyChanged += (d, e) =>
            {
                DisplayModelValues();
            };
            InitSlaveEvents();
        }

        private void DisplayModelValues()
        {
            updateGui = true;

            //General
            _ipAdrCtrlAddress.AddressBytes = identModel.IPAddress;
            _ipAdrCtrlSubnetMask.AddressBytes = identModel.SubnetMask;
            _ipAdrCtrlGateway.AddressBytes = identModel.DefaultGateway;
            _tbStationName.Text = identModel.StationName;
            // The MAC is shown only when a slave model exists and no master model does.
            if (masterModel == null && slaveModel != null)
                _tbMACAdr.Text = FormatUtil.CreateMac(slaveModel.Mac);

            //Master values (assume we have a master here)
            if (masterModel != null)
            {
                _FirstIPAddressControl.AddressBytes = masterModel.FirstIPAddress;
                _LastIPAddressControl.AddressBytes = masterModel.LastIPAddress;
                _DefaultSubnetMaskControl.AddressBytes = masterModel.DefaultSlaveSubnetMask;
                _DefaultGatewayControl.AddressBytes = masterModel.DefaultSlaveGateway;
                // NumericUpDown throws if the value lies outside Minimum..Maximum, which the
                // master overload set to 0..65535.
                _numWdTime.Value = masterModel.WatchdogInterval;
                // The interval box follows WatchdogActive, while the checkbox itself follows
                // WatchdogEnabled.
                _numWdTime.Enabled = masterModel.WatchdogActive;
                _ckbWdControl.Checked = masterModel.WatchdogActive;
                _ckbWdControl.Enabled = masterModel.WatchdogEnabled;
            }

            updateGui = false;
            // Validating after each refresh keeps the error icons in step with the values just
            // loaded.
            ValidateInput();
        }

        /// <summary>
        /// Validate input 
        /// </summary>
        private void ValidateInput()
        {
            // Rebuilt on every call so the validator sees the current PN config. If GetPNConfig
            // returns null, the previous validator stays in use.
            if (masterConfigEditor != null)
            {
                PNIOConfig cfg = masterConfigEditor.GetPNConfig();
                if (cfg != null)
                    ipSuiteValidator = new IPSuiteValidator(masterConfigEditor.objectGuid, cfg);
            }
            if (ipSuiteValidator != null)
            {
                // The cast requires the model to implement IPNIODeviceIdentificationBase,
                // otherwise it throws InvalidCastException.
                List<ValidationResult> all = ipSuiteValidator.Validate((IPNIODeviceIdentificationBase)identModel);
                List<Control> handledCtrls = new List<Control>();
                foreach (ValidationResult res in all)
                {
                    // A result whose position maps to no control gets no icon.
                    Control ctrl = GetControl(res.position);
                    if (ctrl != null)
                    {
                        handledCtrls.Add(ctrl);
                        // The error is set only when the message differs. If two results map to
                        // the same control, the later one wins.
                        if (errorProvider1.GetError(ctrl) != res.message)
                            errorProvider1.SetError(ctrl, res.message);
                    }
                }
                // Clears stale errors on the three mapped controls that received no result this
                // pass. The subnet mask and master fields never get an icon here.
                foreach (Control ctrl in new Control[] { _ipAdrCtrlAddress, _ipAdrCtrlGateway, _tbStationName })
                {
                    if (!handledCtrls.Contains(ctrl))
                        errorProvider1.SetError(ctrl, String.Empty);
                }
            }
        }

        /// <summary>
        /// do some clean up
        /// </summary>
        /// <param name="editor"></param>
        internal void unregister(IConnectorEditor editor)
        {
            // Disposes the handler created by register, so register must have run first.
            updateHandler.Dispose();
        }

        /// <summary>
        /// reload dialog
        /// </summary>
        public void Reload()
        {
            //disable events
            identModel.EnableEvents = false;

            //load model
            updateHandler.Reload();

            //undisable events
            identModel.EnableEvents = true;

            // Events were disabled while the handler reloaded, so the controls are refreshed
            // explicitly here.
            DisplayModelValues();
        }

        /// <summary>
        /// shared events
        /// </summary>
        private void InitSlaveEvents()
        {
            // Each shared handler copies the control's current value into identModel, but only for
            // user edits.
            _tbStationName.TextChanged += (d, e) =>
            {
                if (!updateGui)
                {
                    identModel.StationName = _tbStationName.Text;
                }
            };
            _ipAdrCtrlAddress.FieldChangedEvent += (d, e) =>
                {
                    if (!updateGui)
                    {
                        identModel.IPAddress = _ipAdrCtrlAddress.AddressBytes;
                    }
                };
            _ipAdrCtrlSubnetMask.FieldChangedEvent += (d, e) =>
                {
                    if (!updateGui)
                    {
                        identModel.SubnetMask = _ipAdrCtrlSubnetMask.AddressBytes;
                    }
                };
            _ipAdrCtrlGateway.FieldChangedEvent += (d, e) =>
                {
                    if (!updateGui)
                    {
                        identModel.DefaultGateway = _ipAdrCtrlGateway.AddressBytes;
                    }
                };
        }

        /// <summary>
        /// master only events
        /// </summary>
        private void InitMasterEvents()
        {
            // These handlers write to masterModel directly, which is non-null only after the
            // master overload.
            _FirstIPAddressControl.FieldChangedEvent += (d, e) =>
                    {
                        if (!updateGui)
                        {
                            masterModel.FirstIPAddress = _FirstIPAddressControl.AddressBytes;
                        }
                    };
            _LastIPAddressControl.FieldChangedEvent += (d, e) =>
                    {
                        if (!updateGui)
                        {
                            masterModel.LastIPAddress = _LastIPAddressControl.AddressBytes;
                        }
                    };
            _DefaultSubnetMaskControl.FieldChangedEvent += (d, e) =>
                    {
                        if (!updateGui)
                        {
                            masterModel.DefaultSlaveSubnetMask = _DefaultSubnetMaskControl.AddressBytes;
                        }
                    };
            _DefaultGatewayControl.FieldChangedEvent += (d, e) =>
                    {
                        if (!updateGui)
                        {
                            masterModel.DefaultSlaveGateway = _DefaultGatewayControl.AddressBytes;
                        }
                    };
            _numWdTime.ValueChanged += (d, e) =>
                    {
                        if (!updateGui)
                        {
                            // The cast fits because the master range tops out at 65535.
                            masterModel.WatchdogInterval = (ushort)_numWdTime.Value;
                        }
                    };
        }

        /// <summary>
        /// tell UpdateHandler what to save
        /// </summary>
        /// <param name="bCommit"></param>
        public void Save(bool bCommit)
        {
            // bCommit is passed on unchanged, and UpdateHandler decides what it means.
            updateHandler.Save(bCommit);
        }

        #region IEditorPage implementierung
        public Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return _PageName; }
        }

        public string PageIdentifier
        {
            // The same identifier is returned for master, slave and device pages.
            get { return "PNIODeviceIdentification"; }
        }
        #endregion

        /// <summary>
        /// Setting Checked from DisplayModelValues also raises this event, and updateGui blocks the
        /// model write in that case. The interval box is enabled only when the watchdog is both
        /// enabled and active.
        /// </summary>
        private void _ckbWdControl_CheckedChanged(object sender, EventArgs e)
        {
            if (!updateGui)
            {
                masterModel.WatchdogActive = _ckbWdControl.Checked;
                _numWdTime.Enabled = masterModel.WatchdogEnabled && masterModel.WatchdogActive;
            }
        }

        /// <summary>
        /// Accepts an empty name, otherwise at most 24 characters. The first character must be a
        /// letter, inner characters may be letters, digits, '-', '.' or '_', and the last must be a
        /// letter or digit. For example, "io-1" passes, "1io" fails on its first character and
        /// "io-" fails on its last.
        /// </summary>
        private static bool CheckStationName(string name)
        {
            if (name.Length == 0)
                return true;
            if (name.Length > 24)
                return false;
            if (!Char.IsLetter(name[0]))
                return false;
            // Only interior characters are checked here. For a one-character name the loop does
            // not run, and that character must pass both the first and last checks, so it must be
            // a letter.
            for (int i = 1; i < name.Length - 1; i++)
            {
                if (!Char.IsLetterOrDigit(name[i]) && name[i] != '-' && name[i] != '.' && name[i] != '_')
                    return false;
            }
            Char lastChar = name[name.Length - 1];
            if (!Char.IsLetterOrDigit(lastChar))
                return false;

            return true;
        }

        /// <summary>
        /// Casts the raw position to ValidationPos and focuses the mapped control. Returns false
        /// when no control maps to that position.
        /// </summary>
        internal bool TrySelect(long lPosition, int nLength)
        {
            ValidationPos position = (ValidationPos)lPosition;
            Control ctrl = GetControl(position);

            if (ctrl != null)
            {
                ctrl.Focus();
                return true;
            }
            return false;

        }

        /// <summary>
        /// Only three positions map to controls. Any other position returns null, so those
        /// validation results get no error icon and cannot be focused.
        /// </summary>
        internal Control GetControl(ValidationPos position)
        {
            switch (position)
            {
                case ValidationPos.Address:
                    return _ipAdrCtrlAddress;
                case ValidationPos.StationName:
                    return _tbStationName;
                case ValidationPos.DefaultGateway:
                    return _ipAdrCtrlGateway;
            }
            return null;
        }

        /// <summary>
        /// Showing the page (setting false) revalidates, so the error icons reflect the current
        /// config.
        /// </summary>
        public bool IsHidden { get { return _IsHidden; } set { _IsHidden = value; if (!value) ValidateInput(); } }
    }
    #endregion
}
