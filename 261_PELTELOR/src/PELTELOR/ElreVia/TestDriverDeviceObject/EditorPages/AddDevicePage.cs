using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

using TSDevice = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util;


namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	/// <summary>
	/// Control to add device to TestModel view.
	/// </summary>
	public partial class AddDevicePage : UserControl, ITestCaseConfiguratorPage
	{
		#region --- data members ---

		// reference to the active test action, needed for save and load operations
		ITestAction _action;

		// the form data
		AddDeviceViewModel _model = new AddDeviceViewModel();

		#endregion //--- data members ---


		#region --- constructors ---

		/// <summary>
		/// Constructor.
		/// </summary>
		public AddDevicePage()
		{
			InitializeComponent();

			// 'Enabled' in plugPosTextTextBox, insertPosTextBox
			insertPosTextBox.DataBindings.Add("Enabled", addDeviceViewModelBindingSource, "InsertSelected", true, DataSourceUpdateMode.OnPropertyChanged);
			plugPosTextTextBox.DataBindings.Add("Enabled", addDeviceViewModelBindingSource, "PlugSelected", true, DataSourceUpdateMode.OnPropertyChanged);

			((ISupportInitialize)(this.addDeviceViewModelBindingSource)).BeginInit();
			// The designer bound to the type; this binds the controls to the _model instance
			// instead.
			addDeviceViewModelBindingSource.DataSource = _model;
			((ISupportInitialize)(this.addDeviceViewModelBindingSource)).EndInit();


			// Both the newly checked and the unchecked button update their own flag, so the model
			// follows the radio group.
			addRadioButton.CheckedChanged
					+= delegate { _model.AddSelected = addRadioButton.Checked; };

			insertRadioButton.CheckedChanged
					+= delegate { _model.InsertSelected = insertRadioButton.Checked; };

			plugRadioButton.CheckedChanged
					+= delegate { _model.PlugSelected = plugRadioButton.Checked; };
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="action">Test action for committing and reading configurations.</param>
		public AddDevicePage(ITestAction action)
			: this()
		{
			_action = action;
		}

		#endregion // --- constructors ---

		#region --- public members ---

		/// <summary>
		/// Page name unused.
		/// </summary>
		public string PageName => null;

		/// <summary>
		/// Getter of visual Control.
		/// </summary>
		public Control Control => this;


		#region --- ITestCaseConfiguratorPage members ---

		/// <summary>
		/// Reloads the configuration.
		/// </summary>
		public void Reload()
		{
			var cnf = new TestConfigData(_action);

			// load data from config
			cnf.Load(_model);

			// assume that all necessary data is defined
			_model.Init();

			// change special editiing depending on attributs of configuration item
			var caseData = new TestCaseData(_action);

			// verify if config exists, otherwise create a new default config
			if (caseData.Exists("DeviceID") == false)
			{
				// verify if selction available, default will do otherwise
				IDeviceObject2 selected = TSDevice.GetSelectedDevice();
				if (selected != null)
				{
					var guid = ((IObject)selected).MetaObject.ObjectGuid;
					var project = APEnvironment.Engine.Projects.PrimaryProject;

					// The parent is stored as the dotted full name of the selected object within
					// the primary project.
					var path = APEnvironment.ObjectMgr.GetDottedFullName(project.Handle, guid);
					_model.Parent = path;
				}
			}

			// initialize controls with data 
			addRadioButton.Checked = _model.AddSelected;
			insertRadioButton.Checked = _model.InsertSelected;
			plugRadioButton.Checked = _model.PlugSelected;

			// update the device info when the device type changes
			_model.TypeChanged += new DeviceTypeChangedEvent(() => deviceInfoControl.ChangeDeviceType(_model));
			// Called once here so the info reflects the loaded type before any change event.
			deviceInfoControl.ChangeDeviceType(_model);
		}


		///<summary>
		///	Save the data and verify.
		///	<param name="stMessage">error message</param>
		///	<param name="failedControl">field with the error</param>
		///	<returns>true if sucessful</returns>
		///</summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			var cnf = new TestConfigData(_action);
			cnf.Save(_model);

			stMessage = string.Empty;
			failedControl = null;
			return true;
		}

		/// <summary>
		///		Standard commands are not supported in this control.
		///		Always returns false.
		/// </summary>
		/// <param name="commandGuid">standard command guid</param>
		/// <returns>always false</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid) => false;

		///<summary>
		///	Unused method for interface.
		///</summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}
		
		#endregion // --- ITestCaseConfiguratorPage members ---

		#endregion //--- public members ---


		#region --- form event handlers ---

		/// <summary>
		///	Opens the SelectDeviceForm.
		///</summary>
		void selectDeviceButton_Click(object sender, EventArgs e)
		{
			try {
				IDeviceIdentification ownerDeviceID = null;
				String[] iifc = null; // _possibleInterfaces
				TSDevice.GetDeviceFromPath(_model.Parent);

				// get ownerMetaObject from _model.Parent
				var ownerMetaObject = TSDevice.GetMetaFromPath(_model.Parent);
				if (ownerMetaObject != null)
				{
					// Plug takes precedence over insert. When add is selected, the kind of owner
					// object picks the filter.
					if (_model.PlugSelected == true)
					{
						int i = 0;

						// For plug, the owner's first sub object is read as the container whose
						// connectors give the filter.
						var guid = ownerMetaObject.SubObjectGuids[i];

						var container = APEnvironment.ObjectMgr.GetObjectToRead(ownerMetaObject.ProjectHandle, guid).Object as IDeviceObject;

						iifc = GetPossibleInterfacesForPlug(container.Connectors);
						
						// The catalogue context stays null unless the owner itself is a device.
						if (ownerMetaObject.Object is IDeviceObject orderedSubObjects)
							ownerDeviceID = orderedSubObjects.DeviceIdentification;
					}

					else if (_model.InsertSelected == true)
					{
						IMetaObject child;

						// Stays -1, and the filter stays null, when the owner has no ordered sub
						// objects or no child matches the insert position.
						int pos = -1;
						if (ownerMetaObject.Object is IOrderedSubObjects subObjects) {
							// child at the insert position
							child = TSDevice.GetMetaFromPath(_model.Parent + "." + _model.InsertPos);

							if (child != null) {
								pos = subObjects.GetChildIndex(child.ObjectGuid);

								var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ownerMetaObject.ProjectHandle, ownerMetaObject.ObjectGuid);

								if (ownerMetaObject.Object is IDeviceObject device) {
									iifc = device.GetPossibleInterfacesForInsert(pos);
									ownerDeviceID = device.DeviceIdentification;
								} else if (typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType)) {
									var connector = ownerMetaObject.Object as IExplicitConnector;

									iifc = connector.GetPossibleInterfacesForInsert(pos);
									var deviceObject = ((IConnector)connector).GetDeviceObject();
									if (deviceObject != null) {
										ownerDeviceID = deviceObject.DeviceIdentification;
									}
								}


							}


						}

					} else if (ownerMetaObject.Object is IConnector) {
						// direct to the connector to avoid possible interfaces
						iifc = new String[] { ((IConnector)ownerMetaObject.Object).Interface };

						var deviceObject = ((IConnector)ownerMetaObject.Object).GetDeviceObject();
						if (deviceObject != null) {
							ownerDeviceID = deviceObject.DeviceIdentification;
						}

					} else if (ownerMetaObject.Object is IDeviceObject) {
						// Adding appends after the last child, so the insert position is the child
						// count: with three sub objects the filter is asked for position 3.
						iifc = ((IDeviceObject)ownerMetaObject.Object).GetPossibleInterfacesForInsert(ownerMetaObject.SubObjectGuids.Length);

						ownerDeviceID = ((IDeviceObject)ownerMetaObject.Object).DeviceIdentification;
					}
				}

				SelectDeviceForm frmDevice = new SelectDeviceForm();

				frmDevice.Filter = iifc;
				frmDevice.Context = ownerDeviceID;
				frmDevice.ShowDialog(this);
				DialogResult result = frmDevice.DialogResult;

				// A dialog closed with OK but no device is handled like a cancel.
				if ((result == DialogResult.OK) && (frmDevice.SelectedDevice != null)) {
					IDeviceIdentification deviceIdentification = frmDevice.SelectedDevice.DeviceIdentification;

					_model.DeviceID = deviceIdentification.Id;
					_model.DeviceTypeText = deviceIdentification.Type.ToString();
					_model.DeviceVersion = deviceIdentification.Version;



					// Non-module devices clear the module ID so that a value from an earlier
					// choice does not remain.
					if (deviceIdentification is IModuleIdentification) {
						string moduleID = ((IModuleIdentification)deviceIdentification).ModuleId;
						_model.ModuleID = moduleID;
					} else
						_model.ModuleID = string.Empty;

					deviceInfoControl.UpdateControlStates(frmDevice.SelectedDevice, frmDevice.DeviceCatalogue.VendorSpecificStructure);

				} else {
					// On cancel the info control is reset with no device.
					deviceInfoControl.UpdateControlStates(null, frmDevice.DeviceCatalogue.VendorSpecificStructure);
				}
			}
			catch (Exception ex) { APEnvironment.Engine.MessageService.Error(ex.Message); }
		}



		/// <summary>
		/// Checks for the alternative interfaces on a plug.
		/// </summary>
		/// <param name="connectors">Connector collection.</param>
		/// <returns>Array with possible connector interfaces, index 0 is the default one.</returns>
		internal String[] GetPossibleInterfacesForPlug(IConnectorCollection connectors)
		{
		
			// Only the first connector is looked at. Its own interface always comes first; with
			// two additional interfaces the result has three entries, and with none, or a
			// connector that is not IConnector7, it has one.
			if(connectors[0] is IConnector7 conn) {
				var additionalInfos = new ArrayList();
				if (conn.AdditionalInterfaces.Count > 0) {
					additionalInfos.AddRange(conn.AdditionalInterfaces);

					// One extra slot so that index 0 can hold the default interface ahead of the
					// copied additional ones.
					String[] interfaces = new string[additionalInfos.Count + 1];

					interfaces[0] = connectors[0].Interface;
					additionalInfos.CopyTo(interfaces, 1);
					return interfaces;
				}
			}

			return new String[] { connectors[0].Interface };
		}




		/// <summary>
		/// Gets the absolute parent device oder connector parent.
		/// </summary>
		/// <param name="metaObject">The device or connector meta object or container.</param>
		/// <returns>The parent device.</returns>
		internal IDeviceObject GetOwnerDevice(IMetaObject metaObject)
		{
			// A connector parent yields its device and a device parent yields itself. Any other
			// parent gives null.
			var parent = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
			if (parent.Object is IExplicitConnector connector) {
				return ((IConnector)connector).GetDeviceObject();
			} else if (parent.Object is IDeviceObject dev)
				return dev;

			return null;
		}


		/// <summary>
		/// Button that executes the <see cref="TSDevice.GetCurrentDeviceOrConnectorPath"/> command.
		/// <param name="sender">button</param>
		/// <param name="e">event data</param>
		/// </summary>
		void currentPathButton_Click(object sender, EventArgs e)
		{
			var path = TSDevice.GetCurrentDeviceOrConnectorPath();
			_model.Parent = path;
		}

		/// <summary>
		/// Checks if a child connector of the device contains a slot.
		/// </summary>
		/// <param name="currentDevice">The device to be searched.</param>
		/// <returns>True, if a slot found in node.</returns>
		bool CheckSlotDevice(IDeviceObject currentDevice)
		{

			foreach (IConnector6 conn in currentDevice.Connectors) {
				// Only child-role connectors are searched, and the first slot adapter ends the
				// search.
				if (conn.ConnectorRole == ConnectorRole.Child) {
					foreach (var adapt in conn.Adapters) {
						if (adapt as ISlotAdapter != null) {
							return true; // ok.
						}
					}
				}
			}
			return false;
		}

		#endregion // --- form event handlers ---
	}
}
