/*
 * An editor page that shows and edits a PROFINET IO slave's send clock, reduction ratio, RT class,
 * VLAN settings, user parameters and ident number. register must run before Reload or Save,
 * because it stores the editor and creates the SlaveParameterModel and the UpdateHandler that the
 * other methods use. Reload fills the model from the connector's device access point, and
 * DisplaySlaveValues copies the model into the controls while updateGui is set. When the user
 * edits a control, its handler writes the value back into the model. Save passes the commit flag
 * to the user-parameter controller and the update handler, then marks the device object as
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProfinetIO
{
	[AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_device_general.htm")]
	[AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/pnio_parameters.htm")]
	[AssociatedOnlineHelpTopic("core.deviceeditorprofinetio.editor.chm::/pnio_parameters.htm")]
	public partial class PNIOSlaveParametersPage :  System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance3
	{
		#region fields

		/// <summary>
		/// Set by register; Reload and Save read the connector through it, so they fail if register
		/// has not run.
		/// </summary>
		IConnectorEditor          _editor            = null;
		bool                      _IsOnline          = false;

		UpdateHandler				slaveUpdateHandler;
		SlaveParameterModel slaveModel;

		/// <summary>
		/// True while DisplaySlaveValues fills the controls, so the change handlers do not write
		/// those programmatic selections back into the model.
		/// </summary>
		bool updateGui;

		#endregion fields

		public PNIOSlaveParametersPage ()
		{
			InitializeComponent ();

			// 0 to 4095 is the range of the 12-bit IEEE 802.1Q VLAN ID, and 0 to 7 below is the
			// range of the 3-bit priority field.
			_numVLANID.Minimum = 0;
			_numVLANID.Maximum = 4095;
			_numVLANID.Increment = 1;

			_numVLANPriority.Minimum = 0;
			_numVLANPriority.Maximum = 7;
			_numVLANPriority.Increment = 1;
		}

		#region IEditorPage Members

		/// <summary>
		/// Gets the <see cref="System.Windows.Forms.Control"/> that is displayed when this Page is selected in the editor.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Returns the icon that is displayed on the editor tab for this page.
		/// </summary>
		public Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the Page name. This name appears on the tab in the tab bar.
		/// </summary>
		public string PageName
		{
			get { return ProfinetIO.Strings.PNIOParametersPage_Name; }
		}

		/// <summary>
		/// Gets an ID for identifing its tab page. <br/><br/>
		/// By means of the page identifier editors can remember their last selected page.
		/// If multiple editor instances editing objects of the same device type within 
		/// the same project are opened subsequently, the editor can open the last active page.<br/>
		/// </summary>
		public string PageIdentifier
		{
			get { return "PNIOSlaveParameters"; }
		}

		public bool HasOnlineMode
		{
			get { return false; }
		}

		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				// A new list is built on each call.
				Control[] c = new Control[]
				{
					_comboSendClock,
					_comboReductionRatio,
					_ckbWdControl,
					watchdogUpDown,
					_comboRTClass,
					_userParameter
				};
				return new List<Control>(c);
			}
		}

		public bool IsOnline
		{
			get 
			{
				return _IsOnline;
			}
			set 
			{
				_IsOnline = value;
				// Going online disables the editing controls and passes the flag on to the
				// user-parameter controller.
				EnableControls(!_IsOnline);
				_userParameter.Controller.IsOnline = value;
			}
		}

		#endregion

		#region client API

		internal void register(PNIOSlaveConnectorEditor editor)
		{
			_editor = editor;
			_userParameter.register(editor);

			slaveModel = new SlaveParameterModel();
			slaveUpdateHandler = new UpdateHandler(editor, slaveModel);

			// Any model property change redraws the whole page; because DisplaySlaveValues sets
			// updateGui, the redraw does not feed back into the model.
			slaveModel.PropertyChanged += delegate(object o, PropertyChangedEventArgs e)
			{
				DisplaySlaveValues(slaveModel);
			};

			// Handlers are wired only after the model exists, since each of them writes into
			// slaveModel.
			InitEvents();
		}

		internal void unregister(PNIOSlaveConnectorEditor editor)
		{
			_userParameter.Controller.Unregister(editor);
			// After this call the handler is disposed, so Reload and Save need a new register
			// call.
			slaveUpdateHandler.Dispose();
		}

		public void Reload()
		{
			_userParameter.Controller.Reload();

			// Model events are off while Init and the handler reload run, so the page is not
			// redrawn half-loaded; one explicit DisplaySlaveValues follows instead.
			slaveModel.EnableEvents = false;
			IDeviceObject deviceObject = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
			ISO15745Profile gsdml = GsdmlBuffer.GetGsdml(_editor, deviceObject);
			IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
			// Without a connector, the model is not re-initialized and the ident number text keeps
			// its old value.
			if (connector != null)
			{
				DeviceAccessPointItemT slaveDAP = GsdmlUtil.GetDAP(connector);
				slaveModel.Init(slaveDAP, (CommunicationModel)null);
			}

			slaveUpdateHandler.Reload();
			slaveModel.EnableEvents = true;

			DisplaySlaveValues(slaveModel);

			watchdogUpDown.SlaveModel = slaveModel;

			if (connector != null)
			{
				Module infoModule = ModuleData.LoadModule(connector);
				_tbIdentNumber.Text = FormatUtil.CreateIdentNr(infoModule.identNr);
			}
		}

		private void DisplaySlaveValues(SlaveParameterModel slave)
		{
			this.updateGui = true;
			// The combo boxes are rebound on every display, so their lists always follow the
			// model's current value lists and any items set in the designer are replaced.
			_comboSendClock.DataSource = slave.SendClockValues;
			_comboSendClock.DisplayMember = "Key";
			_comboSendClock.ValueMember = "Value";

			_comboReductionRatio.DataSource = slave.ReductionRatioValues;
			_comboReductionRatio.DisplayMember = "Key";
			_comboReductionRatio.ValueMember = "Value";

			_comboRTClass.DataSource = slave.RTClassValues;
			_comboRTClass.DisplayMember = "Key";
			_comboRTClass.ValueMember = "Value";

			// If the model's value is not in the list, the first entry is shown instead. For
			// example, with the list 1, 2, 4 and a ReductionRatio of 8, the index is -1, so entry
			// "1" is selected. The model keeps 8 until the user picks an entry, because updateGui
			// stops the handler. An empty list leaves the selection unchanged.
			int index = slave.ReductionRatioValues.FindIndex(delegate(KeyValuePair<string, uint> pair)
			{
				return pair.Value == slave.ReductionRatio;
			});

			if (index < 0)
			{
				if (_comboReductionRatio.Items.Count > 0)
				{
					_comboReductionRatio.SelectedIndex = 0;
				}
			}
			else
				_comboReductionRatio.SelectedIndex = index;

			// NumericUpDown throws ArgumentOutOfRangeException for a value outside its Minimum and
			// Maximum, so the model must hold a VLAN ID from 0 to 4095 and a Phase from 0 to 7.
			_numVLANID.Value = slave.VLANID;
			_numVLANPriority.Value = slave.Phase;

			index = slave.SendClockValues.FindIndex(delegate(KeyValuePair<string, uint> pair)
			{
				return pair.Value == slave.SendClock;
			});

			if (index < 0)
			{
				if (_comboSendClock.Items.Count > 0)
				{
					_comboSendClock.SelectedIndex = 0;
				}
			}
			else
				_comboSendClock.SelectedIndex = index;

			index = slave.RTClassValues.FindIndex(delegate(KeyValuePair<string, ushort> pair)
			{
				return pair.Value == slave.RTClass;
			});

			if (index < 0)
			{
				if (_comboRTClass.Items.Count > 0)
				{
					_comboRTClass.SelectedIndex = 0;
				}
			}
			else
				_comboRTClass.SelectedIndex = index;

			EnableControls(!IsOnline);
			this.updateGui = false;
		}

		private void EnableControls(bool enable)
		{
			// A combo box with only one choice stays disabled even when offline, since there is
			// nothing to pick.
			_comboSendClock.Enabled = _comboSendClock.Items.Count > 1 & enable;
			_comboReductionRatio.Enabled = _comboReductionRatio.Items.Count > 1 & enable;

			_ckbWdControl.Enabled = enable;
			watchdogUpDown.Enabled = enable;
			_comboRTClass.Enabled = enable;
			_numVLANID.Enabled = enable;
		}

		/// <summary>
		/// Writes the values from the graphical user interface
		/// into the data structure, and commits it (if bCommit==true).<br/><br/>
		/// </summary>
		public void Save(bool bCommit)
		{
			// Order of steps: user parameters first, then the slave model through the update
			// handler, then the initialization flag.
			_userParameter.Controller.Save(bCommit);

			slaveUpdateHandler.Save(bCommit);

			// set initialized flag
			IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
			IDeviceObject device = connector.GetDeviceObject();
			if (device != null) 
			{
				IMetaObject o = ((PELTELOR.ElreVia.Core.Objects.IObject)connector.GetDeviceObject()).MetaObject;
				// The device is marked initialized only once; later saves find the flag already
				// set.
				if (!DeviceInitStatus.CheckInitialized(o))
					DeviceInitStatus.MarkInitialized(o);
			}
		}

		#endregion client API

		#region event handling

		void InitEvents()
		{
			_ckbWdControl.CheckedChanged += new EventHandler(_ckbWdControl_CheckedChanged);
			_comboRTClass.SelectedIndexChanged += new System.EventHandler(this._comboRTClass_SelectedIndexChanged);

			_numVLANID.ValueChanged += new System.EventHandler(this._numVLANID_ValueChanged);
			_numVLANPriority.ValueChanged += new System.EventHandler(this._numVLANPriority_ValueChanged);

			_comboReductionRatio.SelectedValueChanged += new EventHandler(_comboReductionRatio_SelectedValueChanged);
			_comboSendClock.SelectedValueChanged += new EventHandler(_comboSendClock_SelectedValueChanged);
		}

		void _comboSendClock_SelectedValueChanged(object sender, EventArgs e)
		{
			if (!updateGui)
			{
				// The type check ignores any selected item that is not a string/uint pair from the
				// bound list, such as a plain string item.
				if (_comboSendClock.SelectedItem is KeyValuePair<string, uint>)
				{
					KeyValuePair<string, uint> pair = (KeyValuePair<string, uint>)_comboSendClock.SelectedItem;
					this.slaveModel.SendClock = (ushort)pair.Value;
				}
			}
		}

		void _comboReductionRatio_SelectedValueChanged(object sender, EventArgs e)
		{
			if (!updateGui)
			{
				if (_comboReductionRatio.SelectedItem is KeyValuePair<string, uint>)
				{
					KeyValuePair<string, uint> pair = (KeyValuePair<string, uint>)_comboReductionRatio.SelectedItem;
					this.slaveModel.ReductionRatio = (ushort)pair.Value;
				}
			}
		}

		void _numVLANPriority_ValueChanged(object sender, System.EventArgs e)
		{
			if (!updateGui)
			{
				// The VLAN priority control writes to the model's Phase property.
				this.slaveModel.Phase = (ushort)_numVLANPriority.Value;
			}
		}

		void _numVLANID_ValueChanged(object sender, System.EventArgs e)
		{
			if (!updateGui)
			{
				this.slaveModel.VLANID = (ushort)_numVLANID.Value;
			}
		}

		void _comboRTClass_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!updateGui)
			{
				if (_comboRTClass.SelectedItem is KeyValuePair<string, ushort>)
				{
					KeyValuePair<string, ushort> pair = (KeyValuePair<string, ushort>)_comboRTClass.SelectedItem;
					this.slaveModel.RTClass = pair.Value;
				}
			}
		}

		void _ckbWdControl_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		#endregion
	}
}
