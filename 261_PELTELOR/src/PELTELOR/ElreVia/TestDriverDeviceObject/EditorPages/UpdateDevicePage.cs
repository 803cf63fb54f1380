/*
 * Configures an update-device test action by binding an UpdateDeviceModel, loaded from the
 * action's stored configuration, to the page's fields and writing it back on save. Reload must run
 * before the page shows stored data. Reload also hooks the model's TypeChanged event so that the
 * embedded DeviceInfoControl redraws when the identifying values change. The select button opens
 * SelectDeviceForm, narrowed to devices that fit the slot the current device occupies, and copies
 * the chosen identification into the model.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Util;
using PELTELOR.ElreVia.TestDriverDeviceObject;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
	public partial class UpdateDevicePage : UserControl, ITestCaseConfiguratorPage
	{
		/// <summary>
		/// Source and target of all stored data; it stays null when the parameterless constructor
		/// is used.
		/// </summary>
		private ITestAction _action;
		private UpdateDeviceModel _model = new UpdateDeviceModel();

		public UpdateDevicePage()
		{
			InitializeComponent();
		}

		public UpdateDevicePage(ITestAction action) : this()
		{
			_action = action;
		}

		#region ITestCaseConfiguratorPage Members

		public string PageName
		{
			get { return null; }
		}

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			TestConfigData config = new TestConfigData(_action);
			// Replaces the initial model, so the binding and the TypeChanged handler below are
			// attached to this new instance.
			_model = config.LoadUpdateDeviceConfig();
			TestCaseData test = new TestCaseData(_action);
			// Only when no DeviceID has been stored yet is the path prefilled with the dotted full
			// name of the currently selected device in the primary project.
			if (!test.Exists("DeviceID"))
			{
				IDeviceObject2 device = Util.GetSelectedDevice();
				if (device != null)
				{
					Guid informationObjectGuid = device.MetaObject.ObjectGuid;
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					string informationPathName = APEnvironment.ObjectMgr.GetDottedFullName(primaryProject.Handle, informationObjectGuid);
					_model.DeviceName = informationPathName;
				}
			}
			((System.ComponentModel.ISupportInitialize)updateDeviceModelBindingSource).BeginInit();
			updateDeviceModelBindingSource.DataSource = _model;
			((System.ComponentModel.ISupportInitialize)updateDeviceModelBindingSource).EndInit();
			// Attached to the model created by this call; the direct call after it draws the
			// initial state without waiting for a change.
			_model.TypeChanged += delegate()
			{
				deviceInfoControl.ChangeDeviceType(_model);
			};
			deviceInfoControl.ChangeDeviceType(_model);
		}

		/// <summary>
		/// Accepts every input: it saves the model and reports success with no message and no
		/// failing control.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			TestConfigData config = new TestConfigData(_action);
			config.SaveUpdateDeviceConfig(_model);
			stMessage = String.Empty;
			failedControl = null;
			return true;
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		#endregion

		/// <summary>
		/// The filter is the interface of the current device's child connector tied to its parent
		/// object. The context is the identification of the device that owns that parent, whether
		/// the parent is a connector or a device. Without a parent or a matching connector, both
		/// stay null. Any exception ends the handler without changing the model.
		/// </summary>
		private void selectDeviceButton_Click(object sender, EventArgs e)
		{
			try
			{
				IDeviceIdentification identification = null;
				string[] filter = null;
				IMetaObject meta = Util.GetMetaFromPath(_model.DeviceName);
				IDeviceObject device = null;
				if (meta.Object is IDeviceObject)
				{
					device = (IDeviceObject)meta.Object;
				}
				IMetaObject meta2 = null;
				if (meta.ParentObjectGuid != Guid.Empty)
				{
					meta2 = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
					IConnector connector = null;
					if (device != null)
					{
						connector = FindChildConnector(device, meta.ParentObjectGuid);
					}
					if (connector != null)
					{
						filter = new string[1] {connector.Interface};
						if (meta2.Object is IConnector)
						{
							IDeviceObject deviceObject = ((IConnector)meta2.Object).GetDeviceObject();
							if (deviceObject != null)
							{
								identification = deviceObject.DeviceIdentification;
							}
						}
						else if (meta2.Object is IDeviceObject)
						{
							identification = ((IDeviceObject)meta2.Object).DeviceIdentification;
						}
					}
				}
				SelectDeviceForm form = new SelectDeviceForm();
				form.Filter = filter;
				form.Context = identification;
				form.ShowDialog(this);
				// Cancelling or closing with no selection leaves the model untouched.
				if (form.DialogResult == DialogResult.OK && form.SelectedDevice != null)
				{
					IDeviceIdentification selection = form.SelectedDevice.DeviceIdentification;
					_model.ApplyDeviceIdentification(selection);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns the first child-role connector that has an adapter whose Modules array contains
		/// guidParent, or null when none does.
		/// </summary>
		private IConnector FindChildConnector(IDeviceObject device, Guid guidParent)
		{
			foreach (IConnector connector in device.Connectors)
			{
				if (connector.ConnectorRole == ConnectorRole.ChildRole)
				{
					foreach (IAdapter adapter in connector.Adapters)
					{
						if (Array.IndexOf(adapter.Modules, guidParent) >= 0)
						{
							return connector;
						}
					}
				}

			}
			return null;
		}

		private void currentPathButton_Click(object sender, EventArgs e)
		{
			string path = Util.GetCurrentDevicePath();
			_model.DeviceName = path;
		}

	}
}
