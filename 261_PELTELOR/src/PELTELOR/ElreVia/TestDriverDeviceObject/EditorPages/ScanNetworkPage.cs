/*
 * Edits a network scan check for a test action: a gateway name, a mode (exist, don't exist, or
 * match exactly), and a list of expected devices. The constructor loads a ScanNetworkModel from
 * the action's test case data. Reload copies that model into the controls and wraps it in a
 * DeviceListModel for the device table, and SaveAndValidate writes the controls back and saves.
 * The Scan button enumerates devices on the gateway asynchronously, adds each found device to the
 * table, and blocks on a modal wait dialog until enumeration ends. Selected rows can be removed
 * through the standard delete command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class ScanNetworkPage : UserControl, ITestCaseConfiguratorPage
    {
        ITestAction _action;
        ScanNetworkModel _datamodel;

        private IContainer components;
        private RadioButton _rbModeExist;
        private RadioButton _rbModeDontExist;
        private RadioButton _rbModeMatch;
        private Label label1;
        private Button _btnScan;
        private TreeTableView _ttvDevices;
        private Label label2;
        private TextBox _tbGatewayName;
        private Button _btnPickGateway;

        public ScanNetworkPage()
        {
            InitializeComponent();
        }

        public ScanNetworkPage(ITestAction action)
            : this()
        {
            _action = action;

            _datamodel = new ScanNetworkModel();
            _datamodel.Load(new TestCaseData(action));
        }

        #region ITestCaseConfiguratorPage Members

        /// <summary>
        /// Returns no page name.
        /// </summary>
        public string PageName
        {
            get
            {
                return null;
            }
        }

        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        public void Reload()
        {
            _tbGatewayName.Text = _datamodel.GatewayName;
            _rbModeExist.Checked = (_datamodel.Mode == ScanMode.Exist);
            _rbModeDontExist.Checked = (_datamodel.Mode == ScanMode.DontExist);
            _rbModeMatch.Checked = (_datamodel.Mode == ScanMode.Match);

            // A new DeviceListModel is built on _datamodel on every reload, and scans and deletes
            // go through it.
            _ttvDevices.Model = new DeviceListModel(_datamodel);
        }

        /// <summary>
        /// If no mode button is checked, Mode keeps its previous value. The page always reports
        /// success.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
        {
            _datamodel.GatewayName = _tbGatewayName.Text;
            if (_rbModeExist.Checked) _datamodel.Mode = ScanMode.Exist;
            else if (_rbModeDontExist.Checked) _datamodel.Mode = ScanMode.DontExist;
            else if (_rbModeMatch.Checked) _datamodel.Mode = ScanMode.Match;

            _datamodel.Save(new TestCaseData(_action));
            stMessage = null;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Löschen?
            if (commandGuid == StandardCommandGuids.GUID_EDITDELETE)
            {
                // Delete is offered only while the device table has focus and at least one row is
                // selected.
                if (_ttvDevices.ContainsFocus && _ttvDevices.SelectedNodes.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == StandardCommandGuids.GUID_EDITDELETE)
            {
                ExecuteDelete();
            }
        }

        #endregion

        private void ExecuteDelete()
        {
            if (_ttvDevices.ContainsFocus)
            {
                DeviceListModel model = _ttvDevices.Model as DeviceListModel;
                if (model == null) return;

                _ttvDevices.BeginUpdate();
                try
                {
                    // Highest index first, so each removal leaves the lower indices valid.
                    List<int> indices = new List<int>();
                    foreach (TreeTableViewNode node in _ttvDevices.SelectedNodes)
                    {
                        indices.Add(node.Index);
                    }
                    // For example, selected indices 3, 1 and 4 become 1, 3, 4 after sorting and 4,
                    // 3, 1 after reversing.
                    indices.Sort();
                    indices.Reverse();
                    foreach (int index in indices)
                    {
                        model.RemoveAt(index);
                    }
                }
                catch { }
                finally
                {
                    // Runs even when a removal throws, so the table is never left stuck in update
                    // mode.
                    _ttvDevices.EndUpdate();
                }
            }
        }

        private void _btnScan_Click(object sender, EventArgs e)
        {
            IGateway gateway = APEnvironment.OnlineMgr.GetGateway(_tbGatewayName.Text);
            if (gateway == null)
            {
                APEnvironment.Engine.MessageService.Error("Gateway " + _tbGatewayName.Text + " not found");
            }
            else
            {
                try
                {
                    EnumDevicesState state = new EnumDevicesState();
                    PleaseWaitForm pleaseWaitDlg = new PleaseWaitForm();
                    // The gateway is connected here only if needed, and the flag records this so
                    // that the finish callback disconnects only connections this scan opened.
                    if (false == gateway.IsConnected)
                    {
                        gateway.Connect();
                        state.DisconnectGateway = true;
                    }
                    else
                    {
                        state.DisconnectGateway = false;
                    }
                    state.Gateway = gateway;
                    state.PleaseWaitDialog = pleaseWaitDlg;
                    // ShowDialog blocks until OnEnumDevicesFinished sets the dialog's
                    // DialogResult. Failures from Connect or BeginEnumDevices reach the catch and
                    // are shown as an error.
                    gateway.BeginEnumDevices(new EnumDevicesCallback(OnEnumDevicesCallback), new AsyncCallback(OnEnumDevicesFinished), state);
                    pleaseWaitDlg.ShowDialog();
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Called once for each device found, adding its address and name as a new row if the table
        /// holds a DeviceListModel.
        /// </summary>
        private void OnEnumDevicesCallback(ITargetDescription description, IAsyncResult asyncResult)
        {
            DeviceListModel model = _ttvDevices.Model as DeviceListModel;
            if (model != null)
            {
                ScanItem item = new ScanItem();
                item.Address = description.Address.ToString();
                item.Name = description.Name;
                model.Add(item);
            }
        }

        /// <summary>
        /// The finally block closes the wait dialog even if EndEnumDevices or Disconnect throws, so
        /// the Scan click handler always returns.
        /// </summary>
        private void OnEnumDevicesFinished(IAsyncResult asyncResult)
        {
            EnumDevicesState state = asyncResult.AsyncState as EnumDevicesState;
            if (state != null)
            {
                try
                {
                    state.Gateway.EndEnumDevices(asyncResult);
                    if (state.DisconnectGateway)
                    {
                        state.Gateway.Disconnect();
                    }
                }
                catch { }
                finally
                {
                    if (state.PleaseWaitDialog != null)
                    {
                        state.PleaseWaitDialog.DialogResult = DialogResult.OK;
                    }
                }
            }
        }

        private void _btnPickGateway_Click(object sender, EventArgs e)
        {
            SelectGatewayForm dlg = new SelectGatewayForm();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The gateway name is changed only when the dialog is confirmed with OK.
                _tbGatewayName.Text = dlg.SelectedGateway.Name;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this._rbModeExist = new RadioButton();
            this._rbModeDontExist = new RadioButton();
            this._rbModeMatch = new RadioButton();
            this.label1 = new Label();
            this._btnScan = new Button();
            this._ttvDevices = new TreeTableView();
            this.label2 = new Label();
            this._tbGatewayName = new TextBox();
            this._btnPickGateway = new Button();
            this.SuspendLayout();
            // 
            // _rbModeExist
            // 
            this._rbModeExist.AutoSize = true;
            this._rbModeExist.Checked = true;
            this._rbModeExist.Location = new Point(112, 31);
            this._rbModeExist.Name = "_rbModeExist";
            this._rbModeExist.Size = new Size(46, 17);
            this._rbModeExist.TabIndex = 2;
            this._rbModeExist.TabStop = true;
            this._rbModeExist.Text = "exist";
            this._rbModeExist.UseVisualStyleBackColor = true;
            // 
            // _rbModeDontExist
            // 
            this._rbModeDontExist.AutoSize = true;
            this._rbModeDontExist.Location = new Point(112, 54);
            this._rbModeDontExist.Name = "_rbModeDontExist";
            this._rbModeDontExist.Size = new Size(77, 17);
            this._rbModeDontExist.TabIndex = 3;
            this._rbModeDontExist.Text = "don't exists";
            this._rbModeDontExist.UseVisualStyleBackColor = true;
            // 
            // _rbModeMatch
            // 
            this._rbModeMatch.AutoSize = true;
            this._rbModeMatch.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rbModeMatch.Location = new Point(112, 77);
            this._rbModeMatch.Name = "_rbModeMatch";
            this._rbModeMatch.Size = new Size(131, 30);
            this._rbModeMatch.TabIndex = 4;
            this._rbModeMatch.Text = "match exactly\r\n(no additional devices)";
            this._rbModeMatch.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 33);
            this.label1.Name = "label1";
            this.label1.Size = new Size(98, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Configured devices";
            // 
            // _btnScan
            // 
            this._btnScan.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._btnScan.AutoSize = true;
            this._btnScan.Location = new Point(3, 236);
            this._btnScan.Name = "_btnScan";
            this._btnScan.Size = new Size(75, 23);
            this._btnScan.TabIndex = 6;
            this._btnScan.Text = "Scan";
            this._btnScan.UseVisualStyleBackColor = true;
            this._btnScan.Click += new EventHandler(this._btnScan_Click);
            // 
            // _ttvDevices
            // 
            this._ttvDevices.AllowColumnReorder = false;
            this._ttvDevices.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._ttvDevices.AutoRestoreSelection = false;
            this._ttvDevices.BackColor = SystemColors.Window;
            this._ttvDevices.BorderStyle = BorderStyle.Fixed3D;
            this._ttvDevices.DoNotShrinkColumnsAutomatically = false;
            this._ttvDevices.ForceFocusOnClick = false;
            this._ttvDevices.GridLines = true;
            this._ttvDevices.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._ttvDevices.ImmediateEdit = true;
            this._ttvDevices.Indent = 20;
            this._ttvDevices.KeepColumnWidthsAdjusted = true;
            this._ttvDevices.Location = new Point(6, 113);
            this._ttvDevices.Model = null;
            this._ttvDevices.MultiSelect = true;
            this._ttvDevices.Name = "_ttvDevices";
            this._ttvDevices.NoSearchStrings = false;
            this._ttvDevices.OpenEditOnDblClk = false;
            this._ttvDevices.ReadOnly = false;
            this._ttvDevices.Scrollable = true;
            this._ttvDevices.ShowLines = false;
            this._ttvDevices.ShowPlusMinus = false;
            this._ttvDevices.ShowRootLines = false;
            this._ttvDevices.Size = new Size(279, 117);
            this._ttvDevices.TabIndex = 5;
            this._ttvDevices.ToggleOnDblClk = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 8);
            this.label2.Name = "label2";
            this.label2.Size = new Size(81, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Gateway name:";
            // 
            // _tbGatewayName
            // 
            this._tbGatewayName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._tbGatewayName.Location = new Point(90, 5);
            this._tbGatewayName.Name = "_tbGatewayName";
            this._tbGatewayName.Size = new Size(160, 20);
            this._tbGatewayName.TabIndex = 0;
            // 
            // _btnPickGateway
            // 
            this._btnPickGateway.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._btnPickGateway.AutoSize = true;
            this._btnPickGateway.Location = new Point(254, 3);
            this._btnPickGateway.Name = "_btnPickGateway";
            this._btnPickGateway.Size = new Size(29, 23);
            this._btnPickGateway.TabIndex = 1;
            this._btnPickGateway.Text = "...";
            this._btnPickGateway.UseVisualStyleBackColor = true;
            this._btnPickGateway.Click += new EventHandler(this._btnPickGateway_Click);
            // 
            // ScanNetworkPage
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(250, 220);
            this.Controls.Add(this._btnPickGateway);
            this.Controls.Add(this._tbGatewayName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._ttvDevices);
            this.Controls.Add(this._btnScan);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._rbModeMatch);
            this.Controls.Add(this._rbModeDontExist);
            this.Controls.Add(this._rbModeExist);
            this.Name = "ScanNetworkPage";
            this.Size = new Size(288, 262);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Carries the gateway, the disconnect flag and the wait dialog from _btnScan_Click to
        /// OnEnumDevicesFinished through the async state.
        /// </summary>
        public class EnumDevicesState
        {
            IGateway _gateway;
            bool _bDisconnectGateway;
            PleaseWaitForm _pleaseWaitDlg;

            internal IGateway Gateway
            {
                get
                {
                    return _gateway;
                }
                set
                {
                    _gateway = value;
                }
            }

            internal bool DisconnectGateway
            {
                get
                {
                    return _bDisconnectGateway;
                }
                set
                {
                    _bDisconnectGateway = value;
                }
            }

            internal PleaseWaitForm PleaseWaitDialog
            {
                get
                {
                    return _pleaseWaitDlg;
                }
                set
                {
                    _pleaseWaitDlg = value;
                }
            }
        }
    }
}
