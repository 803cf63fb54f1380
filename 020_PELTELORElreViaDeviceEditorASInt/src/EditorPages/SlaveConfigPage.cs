/*
 * Provides an editor page for configuring an ASi slave: a SlaveConfigModel is bound to the address
 * box, the profile code combo boxes and the parameter controls through one BindingSource. register
 * must run first, because it creates the model, the UpdateHandler that Reload and Save call, and a
 * watchpoint monitor. The monitor's start and stop events lock and unlock address and profile
 * editing. Each repaint refreshes the list of sibling slaves that the address popup uses. The
 * project button connects to the online device and writes the parameter value to the slave's
 * address.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.EditorPages
{
	/// <summary>
	/// An UserControl to show in an Editor-Page
	/// </summary>
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core_ASInterface_Editor.chm::/_asi_edt_slave_configuration.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core_ASInterface_Editor.chm::/ASi_Slave_Configuration.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/ASi_Slave_Configuration.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.DeviceEditorASInterface.Editor.chm::/ASi_Slave_Configuration.htm")]
	public class SlaveConfigPage : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance
	{
		/// <summary>
		/// Every binding targets this model; it stays null until register runs.
		/// </summary>
		SlaveConfigModel configModel;
		/// <summary>
		/// Reload, Save and unregister dereference this without a null check, so none of them may
		/// run before register.
		/// </summary>
		Util.UpdateHandler updateHandler;
		private Util.WatchpointMonitor wm;
		/// <summary>
		/// These are kept in fields so that unregister can detach exactly the same delegate
		/// instances it attached.
		/// </summary>
		private Util.WatchpointMonitor.MonitoringEventHandler enableControl, disableControl;
		/// <summary>
		/// Set once Reload has swapped the profile combo boxes for read-only text boxes;
		/// EnableControl then stops toggling the combos, which are no longer on the form.
		/// </summary>
		private bool _bComponentsDisabled = false;
		/// <summary>
		/// Makes the parameter bit labels get their descriptions on the first Reload only.
		/// </summary>
		private bool _bParamDecriptionsApplied = false;

		private System.ComponentModel.IContainer components = null;
		private BindingSource slaveConfigModelBindingSource;
		private TextBox addressTextBox;
		private ComboBox idCode0ComboBox;
		private ComboBox idCode1ComboBox;
		private ComboBox idCode2ComboBox;
		private ComboBox ioCodeComboBox;
		private ComboBox parameterComboBox;
		private CheckBox parameterBit0CheckBox;
		private CheckBox parameterBit1CheckBox;
		private CheckBox parameterBit2CheckBox;
		private CheckBox parameterBit3CheckBox;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private Button projectSlaveButton;
		private ErrorProvider errorProvider;
		private Button selectAddressButton;

		/// <summary>
		/// Constructor with basic initialization
		/// </summary>
		public SlaveConfigPage()
		{

			// Any exception from designer setup or list setup is caught and ignored, so
			// construction itself never throws.
			try
			{
				InitializeComponent();
				// Key is the displayed text. Value is the byte that the SelectedValue binding
				// writes to the model.
				this.ioCodeComboBox.DataSource = new ModeValueList();
				this.ioCodeComboBox.DisplayMember = "Key";
				this.ioCodeComboBox.ValueMember = "Value";

				// Each combo box gets its own list instance. In WinForms, combo boxes that share
				// one data source within the same binding context move their selection together.
				this.idCode0ComboBox.DataSource = new HexValueList();
				this.idCode0ComboBox.DisplayMember = "Key";
				this.idCode0ComboBox.ValueMember = "Value";
				this.idCode1ComboBox.DataSource = new HexValueList();
				this.idCode1ComboBox.DisplayMember = "Key";
				this.idCode1ComboBox.ValueMember = "Value";
				this.idCode2ComboBox.DataSource = new HexValueList();
				this.idCode2ComboBox.DisplayMember = "Key";
				this.idCode2ComboBox.ValueMember = "Value";
				this.parameterComboBox.DataSource = new HexValueList();
				this.parameterComboBox.DisplayMember = "Key";
				this.parameterComboBox.ValueMember = "Value";
			}
			catch{}
		}

		/// <summary>
		/// This method is called by the host, as soon as an EditorPage instance has been created. 
		/// All necessary initialisation should be done here.
		/// This method is only called once when the page is created an not when
		/// the page will be reloaded again.
		/// </summary>
		public void register(IConnectorEditor editor)
		{
			// The connector is used only to reach the device object that the watchpoint monitor
			// needs.
			IConnector con = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
			configModel = new SlaveConfigModel();
			updateHandler = new Util.UpdateHandler(editor, configModel);

			((System.ComponentModel.ISupportInitialize)slaveConfigModelBindingSource).BeginInit();
			// This swaps the design-time type for the live model instance. The surrounding
			// BeginInit and EndInit batch the rebinding of all controls.
			slaveConfigModelBindingSource.DataSource = configModel;
			((System.ComponentModel.ISupportInitialize)slaveConfigModelBindingSource).EndInit();

			// The slave list is reloaded on every repaint, so the address popup reflects the
			// current siblings under the parent.
			this.Paint += delegate { RefreshAddressManager(); };
			enableControl = delegate { EnableControl(true); };
			disableControl = delegate { EnableControl(false); };

			IDeviceObject do_ = con.GetDeviceObject();
			this.wm = new PELTELOR.ElreVia.DeviceEditorASInterface.Util.
				WatchpointMonitor(do_.MetaObject.ProjectHandle, do_.MetaObject.ObjectGuid);
			// While monitoring runs, editing is locked, and it is unlocked when monitoring stops.
			this.wm.StartMonitoring += this.disableControl;
			this.wm.StopMonitoring += this.enableControl;
			wm.Start();
		}

		private void EnableControl(bool enabled)
		{
			// Does nothing once the control is disposed, and swallows any error while toggling
			// controls.
			if (!IsDisposed)
			{
				try
				{
					// The address box becomes read-only rather than disabled, while the select
					// button is disabled.
					this.addressTextBox.ReadOnly = !enabled;
					this.selectAddressButton.Enabled = enabled;
					// Once Reload has removed these combo boxes from the form, toggling them is
					// skipped.
					if (!_bComponentsDisabled)
					{
						this.ioCodeComboBox.Enabled = enabled;
						this.idCode0ComboBox.Enabled = enabled;
						this.idCode1ComboBox.Enabled = enabled;
						this.idCode2ComboBox.Enabled = enabled;
					}
				}
				catch (Exception) { }
			}
		}

		private void RefreshAddressManager()
		{
			if (updateHandler != null)
			{
				IConnector con = updateHandler.GetConnector(false);
				if (con != null)
				{
					// If there is no parent connector, the manager gets an empty list rather than
					// keeping the previous one.
					IConnector parent = ConfigManager.GetParentConnector(con);
					if (parent != null)
					{
						configModel.AddressManager.Slaves = ConfigManager.LoadExistingSlaves(parent);
					}
					else
					{
						configModel.AddressManager.Slaves = new List<SlaveConfig>();
					}
				}
			}
		}

		private void projectSlaveButton_Click(object sender, EventArgs e)
		{
			// The button stays disabled for the whole operation, so a second click cannot start
			// another write; finally turns it back on.
			projectSlaveButton.Enabled = false;
			PELTELOR.ElreVia.Core.Online.IOnlineDevice2 dev = null;
			try
			{
				// Both are as-casts. A null from either ends in the general catch and is shown as
				// an unexpected error.
				IConnector5 con = updateHandler.GetConnector(false) as IConnector5;
				IConnector5 ascon = ConfigManager.GetParentConnector(con) as IConnector5;
				// The online device is looked up by the object guid of the connector's host.
				Guid guid = con.GetHost().MetaObject.ObjectGuid;
				dev = APEnvironment.OnlineMgr.GetOnlineDevice(guid) as PELTELOR.ElreVia.Core.Online.IOnlineDevice2;
                dev.Connect();

				byte address = configModel.SlaveConfig.Address;

				ASiCommand cmd = new ASiCommand(dev);
				cmd.WriteParameter(ascon, address, configModel.Parameter);
			}
			catch (PELTELOR.ElreVia.Core.Online.OnlineManagerException ex)
			{
				// Online manager failures are reported with the connection message, and anything
				// else with the unexpected-error message.
				APEnvironment.Engine.MessageService.Error(String.Format(Strings.ErrorDeviceConnection, ex.Message));
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(String.Format(Strings.UnexpectedError, ex.Message));
			}
			finally
			{
				// A failing disconnect is ignored, so the button is re-enabled in every case.
				try
				{
					if (dev != null && dev.IsConnected)
					{
						dev.Disconnect();
					}
				}
				catch (Exception) { }
				projectSlaveButton.Enabled = true;
			}
		}
		/// <summary>
		/// This method is called by the host, just before the host closes the editor.
		/// </summary>
		public void unregister()
		{
			// The update handler is disposed first; the monitor is then stopped and the stored
			// delegates are detached.
			updateHandler.Dispose();
			if (wm != null)
			{
				wm.Stop();
				wm.StartMonitoring -= this.disableControl;
				wm.StopMonitoring -= this.enableControl;
			}
		}
		/// <summary>
		/// This method is called by the host before the editor should update its display
		/// </summary>
		public void Reload()
		{
			// The model is refreshed first, so the checks below read the current values.
			updateHandler.Reload();
			// Whether the project button is available is taken from the model again on every
			// reload.
			projectSlaveButton.Enabled = configModel.ProjectSlaveSupported;
			if (!_bParamDecriptionsApplied)
			{
				_bParamDecriptionsApplied = true;
				// A description that is null or empty leaves the designer's label text unchanged.
				if (!String.IsNullOrEmpty(configModel.P0Description))
				{
					// paramBitText receives the bit index and the description, for example 0 and
					// P0Description.
					parameterBit0CheckBox.Text = String.Format(Strings.paramBitText, 0, configModel.P0Description);
				}
				if (!String.IsNullOrEmpty(configModel.P1Description))
				{
					parameterBit1CheckBox.Text = String.Format(Strings.paramBitText, 1, configModel.P1Description);
				}
				if (!String.IsNullOrEmpty(configModel.P2Description))
				{
					parameterBit2CheckBox.Text = String.Format(Strings.paramBitText, 2, configModel.P2Description);
				}
				if (!String.IsNullOrEmpty(configModel.P3Description))
				{
					parameterBit3CheckBox.Text = String.Format(Strings.paramBitText, 3, configModel.P3Description);
				}
			}
			// The swap happens only once. The page never turns the combo boxes back on, even if a
			// later Reload finds the profile editable.
			if (!configModel.IsProfileEditable && !_bComponentsDisabled)
			{
				_bComponentsDisabled = true;
				HexValueList hexs = new HexValueList();
				ModeValueList modes = new ModeValueList();
				// GetText returns an empty string for codes outside 0x00 to 0x0F, which leaves the
				// replacement box empty.
				Replace(ioCodeComboBox, modes.GetText(configModel.IoCode));
				Replace(idCode0ComboBox, hexs.GetText(configModel.IdCode0));
				Replace(idCode1ComboBox, hexs.GetText(configModel.IdCode1));
				Replace(idCode2ComboBox, hexs.GetText(configModel.IdCode2));
			}
		}

		/// <summary>
		/// The new text box takes the combo box's bounds and holds a fixed snapshot of the text. It
		/// goes into groupBox1, so this works only for combo boxes in groupBox1, which holds all
		/// four that are passed in.
		/// </summary>
		private void Replace(ComboBox comboBox, string text)
		{
			TextBox tb = new TextBox();
			tb.Bounds = comboBox.Bounds;
			tb.ReadOnly = true;
			tb.Text = text;
			groupBox1.Controls.Remove(comboBox);
			groupBox1.Controls.Add(tb);
		}

		/// <summary>
		/// This method is called when the EditorFrame should save all changes that were made be by the user.
		/// </summary>
		public void Save(bool bCommit)
		{
			// Saving is delegated entirely to the update handler, with bCommit passed through
			// unchanged.
			updateHandler.Save(bCommit);
		}
		/// <summary>
		/// Gets the name of the page.
		/// </summary>
		public string PageName { get { return Strings.ASiSlaveConfigPageName; } }
		/// <summary>
		/// Gets the icon of the page.
		/// </summary>
		public System.Drawing.Icon Icon { get { return null; } }
		/// <summary>
		/// The UserControl
		/// </summary>
		public Control Control { get { return this; } }
		/// <summary>
		/// A unique ID to remeber the last selected editor tab.
		/// </summary>
		public string PageIdentifier { get { return "ASiSlavePage"; } }

		
		/// <summary>
		/// Opens an address table under the button. Enter or a click on a selectable address field
		/// closes the popup and writes the formatted address into the model.
		/// </summary>
		private void selectAddressButton_Click(object sender, EventArgs e)
		{
			Button btn = sender as Button;

			Controls.Controls.TreeTableView v_AddressTable = new AddressTable(configModel.SlaveConfig, configModel.AddressManager); 
			PopupWindow popupWnd = new PopupWindow(v_AddressTable);
			// This stays false until the initial focus is placed at the end of the method, so key
			// or click events raised during setup are ignored.
			bool currentNodeSet = false;

			// Return behaves the same as a click: the focused node and column give the address,
			// and only if that field is selectable.
			v_AddressTable.KeyDown += (s, key) =>
			{
				if (key.KeyCode == Keys.Return)
				{
					if (currentNodeSet)
					{
						int index = 0;
						Controls.Controls.TreeTableViewNode tn = v_AddressTable.GetFocusedNode(out index);
						ASiAdressNode node = v_AddressTable.GetModelNode(tn) as ASiAdressNode;

						if (node != null && node.IsAddressFieldSelectable(index))
						{
							popupWnd.Close(ToolStripDropDownCloseReason.ItemClicked);
							byte address = node.GetAddress(index);
							configModel.Address = ASiAddressParser.Format(address);
						}
					}
				}
			};

			// Same selection logic as the Return key handler.
			v_AddressTable.Click += (s, h) =>
			{
				if (currentNodeSet)
				{
					int index = 0;
					Controls.Controls.TreeTableViewNode tn = v_AddressTable.GetFocusedNode(out index);
					ASiAdressNode node = v_AddressTable.GetModelNode(tn) as ASiAdressNode;

					if (node != null && node.IsAddressFieldSelectable(index))
					{
						popupWnd.Close(ToolStripDropDownCloseReason.ItemClicked);
						byte address = node.GetAddress(index);
						configModel.Address = ASiAddressParser.Format(address);
					}
				}
			};

			
			Rectangle btnScreenRect = btn.Bounds;
			// The button's bounds are relative to its parent, so they are converted to screen
			// coordinates; the popup opens at the button's bottom-left corner.
			btnScreenRect = btn.Parent.RectangleToScreen(btnScreenRect);
			Point pos = new Point(btnScreenRect.Left, btnScreenRect.Bottom);

            // Closing the popup by any means re-enables the button that the last line of this
            // method disables.
            popupWnd.Closed += delegate { btn.Enabled = true; };
            popupWnd.Show(pos);

			byte b = configModel.SlaveConfig.Address;

			// The row is the low five bits minus one, with a floor of 0. Address 37 gives 37 & 31
			// = 5, so row 4; address 0 or 32 gives -1, clamped to row 0.
			int index1 = (b & 31);
			index1 -= 1;
			if (index1 < 0)
			{
				index1 = 0;
			}

			// The column offset is 1 only for addresses 33 to 63. 37 gives offset 1, 5 gives 0,
			// and 32 gives 0.
			int offset = (b >= 33 && b <= 63) ? 1 : 0; 

			v_AddressTable.Focus();
			Controls.Controls.TreeTableViewNode node_0 = v_AddressTable.GetNodeAtRow(index1);
			node_0.Selected = true;
			node_0.Focus(offset);
			// From here on the Enter and Click handlers act on selections.
			currentNodeSet = true;
			btn.Enabled = false;
		}

        /// <summary>
        /// Always reports online mode support.
        /// </summary>
        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Disposing the designer container also disposes the BindingSource and ErrorProvider that
		/// were created with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// All bindings use OnPropertyChanged, so the model updates on every edit. The
		/// ErrorProvider shows errors from the same BindingSource, and bit 3's Enabled state
		/// follows ParameterBit3Enabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlaveConfigPage));
			this.addressTextBox = new TextBox();
			this.slaveConfigModelBindingSource = new BindingSource(this.components);
			this.idCode0ComboBox = new ComboBox();
			this.idCode1ComboBox = new ComboBox();
			this.idCode2ComboBox = new ComboBox();
			this.ioCodeComboBox = new ComboBox();
			this.parameterComboBox = new ComboBox();
			this.parameterBit0CheckBox = new CheckBox();
			this.parameterBit1CheckBox = new CheckBox();
			this.parameterBit2CheckBox = new CheckBox();
			this.parameterBit3CheckBox = new CheckBox();
			this.groupBox1 = new GroupBox();
			this.groupBox2 = new GroupBox();
			this.projectSlaveButton = new Button();
			this.errorProvider = new ErrorProvider(this.components);
			this.selectAddressButton = new Button();
			Label addressLabel = new Label();
			Label idCode0Label = new Label();
			Label idCode1Label = new Label();
			Label idCode2Label = new Label();
			Label ioCodeLabel = new Label();
			Label parameterLabel = new Label();
			((System.ComponentModel.ISupportInitialize)(this.slaveConfigModelBindingSource)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// addressLabel
			// 
			resources.ApplyResources(addressLabel, "addressLabel");
			addressLabel.Name = "addressLabel";
			// 
			// idCode0Label
			// 
			resources.ApplyResources(idCode0Label, "idCode0Label");
			idCode0Label.Name = "idCode0Label";
			// 
			// idCode1Label
			// 
			resources.ApplyResources(idCode1Label, "idCode1Label");
			idCode1Label.Name = "idCode1Label";
			// 
			// idCode2Label
			// 
			resources.ApplyResources(idCode2Label, "idCode2Label");
			idCode2Label.Name = "idCode2Label";
			// 
			// ioCodeLabel
			// 
			resources.ApplyResources(ioCodeLabel, "ioCodeLabel");
			ioCodeLabel.Name = "ioCodeLabel";
			// 
			// parameterLabel
			// 
			resources.ApplyResources(parameterLabel, "parameterLabel");
			parameterLabel.Name = "parameterLabel";
			// 
			// addressTextBox
			// 
			this.addressTextBox.DataBindings.Add(new Binding("Text", this.slaveConfigModelBindingSource, "Address", true, DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.addressTextBox, "addressTextBox");
			this.addressTextBox.Name = "addressTextBox";
			// 
			// slaveConfigModelBindingSource
			// 
			this.slaveConfigModelBindingSource.DataSource = typeof(SlaveConfigModel);
			// 
			// idCode0ComboBox
			// 
			this.idCode0ComboBox.DataBindings.Add(new Binding("SelectedValue", this.slaveConfigModelBindingSource, "IdCode0", true, DataSourceUpdateMode.OnPropertyChanged));
			this.idCode0ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.idCode0ComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.idCode0ComboBox, "idCode0ComboBox");
			this.idCode0ComboBox.Name = "idCode0ComboBox";
			// 
			// idCode1ComboBox
			// 
			this.idCode1ComboBox.DataBindings.Add(new Binding("SelectedValue", this.slaveConfigModelBindingSource, "IdCode1", true, DataSourceUpdateMode.OnPropertyChanged));
			this.idCode1ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.idCode1ComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.idCode1ComboBox, "idCode1ComboBox");
			this.idCode1ComboBox.Name = "idCode1ComboBox";
			// 
			// idCode2ComboBox
			// 
			this.idCode2ComboBox.DataBindings.Add(new Binding("SelectedValue", this.slaveConfigModelBindingSource, "IdCode2", true, DataSourceUpdateMode.OnPropertyChanged));
			this.idCode2ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.idCode2ComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.idCode2ComboBox, "idCode2ComboBox");
			this.idCode2ComboBox.Name = "idCode2ComboBox";
			// 
			// ioCodeComboBox
			// 
			this.ioCodeComboBox.DataBindings.Add(new Binding("SelectedValue", this.slaveConfigModelBindingSource, "IoCode", true, DataSourceUpdateMode.OnPropertyChanged));
			this.ioCodeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ioCodeComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.ioCodeComboBox, "ioCodeComboBox");
			this.ioCodeComboBox.Name = "ioCodeComboBox";
			// 
			// parameterComboBox
			// 
			this.parameterComboBox.DataBindings.Add(new Binding("SelectedValue", this.slaveConfigModelBindingSource, "Parameter", true, DataSourceUpdateMode.OnPropertyChanged));
			this.parameterComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.parameterComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.parameterComboBox, "parameterComboBox");
			this.parameterComboBox.Name = "parameterComboBox";
			// 
			// parameterBit0CheckBox
			// 
			this.parameterBit0CheckBox.DataBindings.Add(new Binding("Checked", this.slaveConfigModelBindingSource, "ParameterBit0", true, DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.parameterBit0CheckBox, "parameterBit0CheckBox");
			this.parameterBit0CheckBox.Name = "parameterBit0CheckBox";
			// 
			// parameterBit1CheckBox
			// 
			this.parameterBit1CheckBox.DataBindings.Add(new Binding("Checked", this.slaveConfigModelBindingSource, "ParameterBit1", true, DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.parameterBit1CheckBox, "parameterBit1CheckBox");
			this.parameterBit1CheckBox.Name = "parameterBit1CheckBox";
			// 
			// parameterBit2CheckBox
			// 
			this.parameterBit2CheckBox.DataBindings.Add(new Binding("Checked", this.slaveConfigModelBindingSource, "ParameterBit2", true, DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.parameterBit2CheckBox, "parameterBit2CheckBox");
			this.parameterBit2CheckBox.Name = "parameterBit2CheckBox";
			// 
			// parameterBit3CheckBox
			// 
			this.parameterBit3CheckBox.DataBindings.Add(new Binding("Checked", this.slaveConfigModelBindingSource, "ParameterBit3", true, DataSourceUpdateMode.OnPropertyChanged));
			this.parameterBit3CheckBox.DataBindings.Add(new Binding("Enabled", this.slaveConfigModelBindingSource, "ParameterBit3Enabled", true, DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.parameterBit3CheckBox, "parameterBit3CheckBox");
			this.parameterBit3CheckBox.Name = "parameterBit3CheckBox";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(idCode0Label);
			this.groupBox1.Controls.Add(this.idCode0ComboBox);
			this.groupBox1.Controls.Add(idCode1Label);
			this.groupBox1.Controls.Add(this.idCode1ComboBox);
			this.groupBox1.Controls.Add(idCode2Label);
			this.groupBox1.Controls.Add(this.idCode2ComboBox);
			this.groupBox1.Controls.Add(ioCodeLabel);
			this.groupBox1.Controls.Add(this.ioCodeComboBox);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.projectSlaveButton);
			this.groupBox2.Controls.Add(parameterLabel);
			this.groupBox2.Controls.Add(this.parameterComboBox);
			this.groupBox2.Controls.Add(this.parameterBit0CheckBox);
			this.groupBox2.Controls.Add(this.parameterBit1CheckBox);
			this.groupBox2.Controls.Add(this.parameterBit2CheckBox);
			this.groupBox2.Controls.Add(this.parameterBit3CheckBox);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// projectSlaveButton
			// 
			resources.ApplyResources(this.projectSlaveButton, "projectSlaveButton");
			this.projectSlaveButton.Name = "projectSlaveButton";
			this.projectSlaveButton.UseVisualStyleBackColor = true;
			this.projectSlaveButton.Click += new EventHandler(this.projectSlaveButton_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			this.errorProvider.DataSource = this.slaveConfigModelBindingSource;
			// 
			// selectAddressButton
			// 
			resources.ApplyResources(this.selectAddressButton, "selectAddressButton");
			this.selectAddressButton.Name = "selectAddressButton";
			this.selectAddressButton.UseVisualStyleBackColor = true;
			this.selectAddressButton.Click += new EventHandler(this.selectAddressButton_Click);
			// 
			// SlaveConfigPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.selectAddressButton);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(addressLabel);
			this.Controls.Add(this.addressTextBox);
			this.Name = "SlaveConfigPage";
			((System.ComponentModel.ISupportInitialize)(this.slaveConfigModelBindingSource)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	/// <summary>
	/// Sixteen entries, 0x00 to 0x0F, each paired with display text from resources. It serves as
	/// the item list for the ID code and parameter combo boxes.
	/// </summary>
	public class HexValueList : List<KeyValuePair<string, byte>>
	{
		public HexValueList()
		{
			this.Add(new KeyValuePair<string, byte>(Strings.hex00, 0x00));
			this.Add(new KeyValuePair<string, byte>(Strings.hex01, 0x01));
			this.Add(new KeyValuePair<string, byte>(Strings.hex02, 0x02));
			this.Add(new KeyValuePair<string, byte>(Strings.hex03, 0x03));
			this.Add(new KeyValuePair<string, byte>(Strings.hex04, 0x04));
			this.Add(new KeyValuePair<string, byte>(Strings.hex05, 0x05));
			this.Add(new KeyValuePair<string, byte>(Strings.hex06, 0x06));
			this.Add(new KeyValuePair<string, byte>(Strings.hex07, 0x07));
			this.Add(new KeyValuePair<string, byte>(Strings.hex08, 0x08));
			this.Add(new KeyValuePair<string, byte>(Strings.hex09, 0x09));
			this.Add(new KeyValuePair<string, byte>(Strings.hex0A, 0x0a));
			this.Add(new KeyValuePair<string, byte>(Strings.hex0B, 0x0b));
			this.Add(new KeyValuePair<string, byte>(Strings.hex0C, 0x0c));
			this.Add(new KeyValuePair<string, byte>(Strings.hex0D, 0x0d));
			this.Add(new KeyValuePair<string, byte>(Strings.hex0E, 0x0e));
			this.Add(new KeyValuePair<string, byte>(Strings.hex0F, 0x0f));
		}

		/// <summary>
		/// Linear search that returns the first matching text, or an empty string for any value
		/// above 0x0F.
		/// </summary>
		internal string GetText(byte value)
		{
			foreach (KeyValuePair<string, byte> kv in this)
			{
				if (kv.Value == value)
				{
					return kv.Key;
				}
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Same sixteen-value layout as HexValueList, but with mode texts; it feeds the IO code combo
	/// box.
	/// </summary>
	public class ModeValueList : List<KeyValuePair<string, byte>>
	{
		public ModeValueList()
		{
			this.Add(new KeyValuePair<string, byte>(Strings.mode00, 0x00));
			this.Add(new KeyValuePair<string, byte>(Strings.mode01, 0x01));
			this.Add(new KeyValuePair<string, byte>(Strings.mode02, 0x02));
			this.Add(new KeyValuePair<string, byte>(Strings.mode03, 0x03));
			this.Add(new KeyValuePair<string, byte>(Strings.mode04, 0x04));
			this.Add(new KeyValuePair<string, byte>(Strings.mode05, 0x05));
			this.Add(new KeyValuePair<string, byte>(Strings.mode06, 0x06));
			this.Add(new KeyValuePair<string, byte>(Strings.mode07, 0x07));
			this.Add(new KeyValuePair<string, byte>(Strings.mode08, 0x08));
			this.Add(new KeyValuePair<string, byte>(Strings.mode09, 0x09));
			this.Add(new KeyValuePair<string, byte>(Strings.mode0A, 0x0a));
			this.Add(new KeyValuePair<string, byte>(Strings.mode0B, 0x0b));
			this.Add(new KeyValuePair<string, byte>(Strings.mode0C, 0x0c));
			this.Add(new KeyValuePair<string, byte>(Strings.mode0D, 0x0d));
			this.Add(new KeyValuePair<string, byte>(Strings.mode0E, 0x0e));
			this.Add(new KeyValuePair<string, byte>(Strings.mode0F, 0x0f));
		}
		/// <summary>
		/// Returns the first matching mode text, or an empty string when no entry matches.
		/// </summary>
		internal string GetText(byte value)
		{
			foreach (KeyValuePair<string, byte> kv in this)
			{
				if (kv.Value == value)
				{
					return kv.Key;
				}
			}
			return string.Empty;
		}
	}
}
