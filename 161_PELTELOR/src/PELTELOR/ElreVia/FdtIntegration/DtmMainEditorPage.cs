using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Controls.DpiControls;
using OEMFDTContainer.Runtime;
using OdfdtTS.Client.Communication;
using OdfdtTS.Client;
using Jigfdt.fdt100;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;


namespace PELTELOR.ElreVia.FdtIntegration
{
	public partial class DtmMainEditorPage : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance, ICustomBaseDeviceEditor
	{
		//Attributes for communication with PLC
		private IConnector _conn;
		private IConnectorEditorFrame _conneditorframe;
		private IConnectorEditorFrame _parentFrame;
		private DTMListEvents _dtmListEvents;
		private DTMStateEnum _dtmState;
		private string _stOldBusAddress = String.Empty;
		private IFrameProject _frameProject;
		private IFdtCreateDevDescFactory3 _factory;
		private string _stProgID = String.Empty;
		private string _stDtmID = String.Empty;

		//Attributes for managing the device editor page
		private int _ConnectorId;
		private int _nBusType;
		private bool _bReadOnly;
		private bool _bReloadActive;
		private bool _bChanged;
		private bool _bDisableBusAddressTextBox;
		private bool _bNeedToSearch = true;

		//Attributes for registering project objects.
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;
		private bool _bProjectLoadRegistered;
        
		//Attributes for online mode states
		private bool _bPlcOnline;
		private Guid _guidPlc = Guid.Empty;


		//Attributes for additional controls
		private IFdtAdditionalControl2 _fdtAddCtrl;

		public DtmMainEditorPage(bool bReadOnly)
		{
			_bReadOnly = bReadOnly;
			InitializeComponent();
			errorProvider1.SetIconAlignment(_tbBusAddress, ErrorIconAlignment.MiddleLeft);
		}

		#region IEditorPage Members

		/// <summary>
		/// Indicates the type of bus of the device.
		/// </summary>
		public int BusType
		{
			get { return _nBusType; }
			set { _nBusType = value; }
		}

		/// <summary>
		/// Indicates if this editor page is read only.
		/// </summary>
		public bool ReadOnly 
		{
			get { return _bReadOnly; }
			set { _bReadOnly = value; }
		}

		/// <summary>
		/// Manage editor page
		/// </summary>
		public Control Control 
		{
			get { return this; }
		}

		/// <summary>
		/// Icon of the editor page.
		/// </summary>
		public Icon Icon 
		{
			get { return null; }
		}

		/// <summary>
		/// Title of the editor page.
		/// </summary>
		public string PageName 
		{
			get { return Strings.TitleDtmMainEditorPage; }
		}

		/// <summary>
		/// Represent the editor page id.
		/// </summary>
		public string PageIdentifier 
		{
			get { return "DtmMainEditorPage"; }
		}

		/// <summary>
		/// Represent the container for the editor page.
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame 
		{
			get { return _parentFrame; } 
			set 
			{
				if (value == null)
					return;
				_parentFrame = value;
			} 
		}

		/// <summary>
		/// Represent the connector ID of an existing DTMs configuration connector.
		/// </summary>
		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}
		#endregion

		protected override void OnHandleCreated(EventArgs e)
		{
			// Reload must have run before the handle is created, because _conneditorframe is
			// assigned only there; otherwise this dereference throws. In read-only mode the state
			// is fixed to NotLoaded and no DTM events are subscribed.
			_stDtmID = FdtIntegration.Singleton.GetDtmIDFromMetaObject(FdtIntegration.Singleton.FdtProjectHandle, _conneditorframe.Editor.ObjectGuid);
			if (_bReadOnly)
			{
				_dtmState = DTMStateEnum.eState_NotLoaded;
			}
			else
			{
				_dtmState = FdtIntegration.Singleton.GetDtmState(FdtIntegration.Singleton.FdtProjectHandle, _conneditorframe.Editor.ObjectGuid);
				SubscribeToDtmListEvents();
			}

			// Register for PLC online state events
			APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnOnlineStateChanged);
			// Both events share one handler, which re-queries the PLC connection instead of
			// relying on the event arguments.
			_conneditorframe.OnlineStateChanged += new EventHandler(OnOnlineStateChanged);
			UpdateControlStates();
			base.OnHandleCreated(e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Prevent updating the GUI while unloading the user control
            _bReloadActive = true;

			// Unregister for PLC online state events
			APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnOnlineStateChanged);
			// Removing a freshly created delegate works because delegates compare equal by target
			// and method.
			_conneditorframe.OnlineStateChanged -= new EventHandler(OnOnlineStateChanged);
            
			UnsubscribeFromDtmListEvents();
			if (_fdtAddCtrl != null)
				_fdtAddCtrl.IsModified -= new FdtAdditionalControlIsModifed(SetProjectChange);

			// Maybe unlock the DTM instance if the editor loses focus.
			// Unlock it ONLY if explicetely wanted by the user. Otherwise the DTMInstanceController can be polluted with proxies.
			// Different proxies for the same DTM instance are not allowed!!!
			if (FdtOptionHelper.UnlockWhenEditorIsClosed)
				DtmInstanceController.UnlockDtmInstance(_conneditorframe.Editor.ObjectGuid, false, true, false, false, false);
			base.OnHandleDestroyed(e);
		}

		private void SearchForAdditionalControls()
		{
			// Search for additional controls plugin only if it hasen't been searched yet
			if (_bNeedToSearch)
			{
				// The flag is cleared before the search, so a search that finds nothing or throws
				// is not repeated on later reloads.
				_bNeedToSearch = false;
				// LINQ evaluates lazily, so factories are asked only until the first match. The
				// result is that match's control cast with "as"; if it does not implement
				// IFdtAdditionalControl2 the result is null, and later factories are not tried.
				_fdtAddCtrl = (from f in APEnvironment.CreateFdtAdditionalControlFactories()
							   where f.GetMatch(_conn.GetDeviceObject(), _conn) == (int)FdtAugmentationError.eAugmentationError_OK
							   select f.GetAdditionalControl(_conn, ConnectorEditorFrame) as IFdtAdditionalControl2).FirstOrDefault();
				if (_fdtAddCtrl != null)
					_fdtAddCtrl.IsModified += new FdtAdditionalControlIsModifed(SetProjectChange);
			}
			else
			{
				// If the additional control has been found just load the custom parameters again
				if(_fdtAddCtrl != null)
					_fdtAddCtrl.ReloadCustomParameter();
			}
		}

		#region State Handling

		/// <summary>
		/// Registers for DTM Instance events.
		/// </summary>
        internal void SubscribeToDtmListEvents()
		{
			if (_frameProject == null)
				_frameProject = FdtHelper.GetFrameProject(_stDtmID);
			// Before the project is loaded the frame project or its DTM list can be null.
			// Subscription is then deferred to OnProjectLoadFinished.
			if (_dtmListEvents == null && _frameProject != null && _frameProject.DTMs != null)
			{
				_dtmListEvents = _frameProject.DTMs.Events;
				_dtmListEvents.DTMProgress += new DTMProgressEventHandler(OnDtmProgress);
				_dtmListEvents.DTMDownloadFinished += new DTMDownloadFinishedEventHandler(OnDtmParameterTransferFinished);
				_dtmListEvents.DTMUploadFinished += new DTMUploadFinishedEventHandler(OnDtmParameterTransferFinished);
				_dtmListEvents.DTMStateChanged += new DTMStateChangedEventHandler(OnDtmStateChanged);
			}
			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);

			// Because the OnHandleCreated methode can also be called before the project is loaded, the DTM State Change Events must be registered, after the project has been opened.
			// This is because when OnHandleCreated is called before the projekt is loaded, it is not yet known which state the DTM is actually in and therefore the DTM state change events cannot be registered.
			if (_dtmListEvents == null && !_bProjectLoadRegistered)
			{
				_bProjectLoadRegistered = true;
				APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
			}
		}
		private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			// Loads of other projects are ignored, and a non-null _dtmListEvents means the
			// handlers are already attached.
			if (_dtmListEvents == null && FdtHelper.GetFdtProjectHandle() == e.ProjectHandle)
			{
				if (_frameProject == null)
					_frameProject = FdtHelper.GetFrameProject(_stDtmID);
				if (_frameProject != null && _frameProject.DTMs != null)
				{
					_dtmListEvents = _frameProject.DTMs.Events;
					_dtmListEvents.DTMProgress += new DTMProgressEventHandler(OnDtmProgress);
					_dtmListEvents.DTMDownloadFinished += new DTMDownloadFinishedEventHandler(OnDtmParameterTransferFinished);
					_dtmListEvents.DTMUploadFinished += new DTMUploadFinishedEventHandler(OnDtmParameterTransferFinished);
					_dtmListEvents.DTMStateChanged += new DTMStateChangedEventHandler(OnDtmStateChanged);
				}
			}
		}

		/// <summary>
		/// Deregisters for DTM Instance events.
		/// </summary>
		private void UnsubscribeFromDtmListEvents()
		{
			if (_dtmListEvents != null)
			{
				_dtmListEvents.DTMDownloadFinished -= new DTMDownloadFinishedEventHandler(OnDtmParameterTransferFinished);
				_dtmListEvents.DTMProgress -= new DTMProgressEventHandler(OnDtmProgress);
				_dtmListEvents.DTMUploadFinished -= new DTMUploadFinishedEventHandler(OnDtmParameterTransferFinished);
				_dtmListEvents.DTMStateChanged -= new DTMStateChangedEventHandler(OnDtmStateChanged);
				_dtmListEvents = null;
			}
			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
			if (_bProjectLoadRegistered)
			{
				APEnvironment.ObjectMgr.ProjectLoadFinished -= new ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
			}
		}

		/// <summary>
		/// Handles the object modified event, occuring if the device address in the device editor page is updated by a dialog or additional control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			// Do nothing if the entire project is closed (then the device editor page itself will be disposed some time later)
			if (DtmInstanceController.IsDisposing)
				return;

			// Only execute this for the gateway device editor page and the definitive look up table
			if (_conneditorframe != null && e.ProjectHandle == _conneditorframe.Editor.ProjectHandle && e.ObjectGuid == _conneditorframe.Editor.ObjectGuid
				&& FdtHelper.GetBusSupport(_nBusType) == FdtBusSupport.BusSupport)
			{
				try
				{
					// Assigning the text raises TextChanged. When the box is enabled and the value
					// validates, that marks the page as changed.
					string newValue = this._tbBusAddress.Text;
					string nodeIdOutOfIC = FdtIntegration.Singleton.CheckNodeID(_conneditorframe.Editor.ObjectGuid, _nBusType);

					// If the value within the IC Metaobject is valid but different to the value within this editor page, set the value to the editor page.
					// This process prevents that the editorpage always makes a save of the DTM Stub even if it hasn't been modified directly by the user.
					if (nodeIdOutOfIC != newValue && newValue != String.Empty && nodeIdOutOfIC != String.Empty)
					{
						_tbBusAddress.Text = nodeIdOutOfIC;
					}
				}
				catch
				{
					// Do nothing
				}
			}
		}

		#endregion

		#region Methodes for DtmEditorPage

		/// <summary>
		/// Used to reload all information without closing the dialog.
		/// A possibility to update the complete page.
		/// </summary>
		public void Reload()
		{
			//Reload of all information without closing the dialog
			_conneditorframe = ConnectorEditorFrame;
			// Save and SetProjectChange fetch the connector again with true before anything is
			// written.
			_conn = _conneditorframe.GetConnector(ConnectorId, false);
            

			if (_bReadOnly)
			{
				_dtmState = DTMStateEnum.eState_NotLoaded;
				_lbProgress.Text = Strings.WarningStateNotPossible; // "State is not possible...";
			}
			else
			{
				// Get state infos
				_dtmState = FdtIntegration.Singleton.GetDtmState(FdtIntegration.Singleton.FdtProjectHandle, _conneditorframe.Editor.ObjectGuid);
				_lbProgress.Text = Strings.OpModeIdle;
				SubscribeToDtmListEvents();
			}

			_lbCommDtm.Text = FdtIntegration.Singleton.GetCommDtmName(_conneditorframe.Editor.ObjectGuid);

			// To get the information about the DTM 
			_factory = FdtHelper.GetDevdescFactoryByBusType(_nBusType);

			// Prevent handling of the tbSlaveId_TextChanged event
			_bReloadActive = true;

			// Load the information of the device description
			IDeviceObject devObj = _conn.GetDeviceObject();

			// Check if the Dtm Stub is null
			if (devObj == null)
			{
				APEnvironment.MessageService.Error(Strings.ErrorLoadingDtmData, "ErrorLoadingDtmData");
				return;
			}

			// Establish the project and object ID
			_nProjectHandle = FdtIntegration.Singleton.FdtProjectHandle;
			_objectGuid = _conneditorframe.Editor.ObjectGuid;

			// Set the name, vendor, type and fdt version of the DTM
			_lbDtmName.Text = devObj.Attributes["dtmName"];
			_lbDtmVendor.Text = devObj.Attributes["dtmVendor"];
			_lbDtmType.Text = devObj.Attributes["dtmType"];
			_lbDtmVersion.Text = Strings.Unknown;
			_lbFdtVersion.Text = devObj.Attributes["supportedFdtVersion"];
			_stProgID = devObj.Attributes["dtmProgID"];

			// Evaluate the ignoreDtmProcessChannels attribute
			string ignoreProcessChannelsAttribute = devObj.Attributes["ignoreDtmProcessChannels"];
			// The comparison ignores case, so "true" and "True" both lock the box.
			// _bDisableBusAddressTextBox keeps it locked in every later UpdateControlStates call.
			if (_bReadOnly || (ignoreProcessChannelsAttribute != null && ignoreProcessChannelsAttribute.ToUpperInvariant() == "TRUE"))
			{
				_bDisableBusAddressTextBox = true;
				_tbBusAddress.Enabled = false;
			}
			else
			{
				_bDisableBusAddressTextBox = false;
				_tbBusAddress.Enabled = true;
			}

			switch (devObj.Attributes["dtmType"])
			{
				case "device":
					{
						_lbDtmType.Text = Strings.DtmType_Device;
						break;
					}
				case "module":
					{
						_lbDtmType.Text = Strings.DtmType_Module;
						break;
					}
				case "block":
					{
						_lbDtmType.Text = Strings.DtmType_Block;
						break;
					}
				case "gateway":
					{
						_lbDtmType.Text = Strings.DtmType_Gateway;
						break;
					}
				case "communication":
					{
						// This overrides the bus type after _factory was chosen at the top of
						// Reload. Save then skips writing any bus address for this page.
						_nBusType = (int) CommunicationBusTypes.Device_DTM;
						_lbDtmType.Text = Strings.DtmType_Communication; // "Communication DTM";
						break;
					}
				default:
					{
						_lbDtmType.Text = Strings.DtmType_Device; // --> Device DTM
						break;
					}
			}

			// For handling Slave-Ids
			if (FdtHelper.GetBusSupport(_nBusType) == FdtBusSupport.BusSupport)
			{
				if (_factory != null && _factory.ProvidesOwnBusAddressParameter)
				{
					_tbBusAddress.Text = _factory.GetCurrentBusAddressFromDeviceObject(_conneditorframe.Editor.ProjectHandle, _conneditorframe.Editor.ObjectGuid);
				}
				else
				{
					try
					{
						_tbBusAddress.Text = FdtHelper.LoadSingleHostParameter(_conn, FdtConstants.PARAM_ID_BUS_ADDRESS);
						FdtIntegration.Singleton.CheckNodeID(_conneditorframe.Editor.ObjectGuid, _nBusType);
					}
					catch
					{
						APEnvironment.MessageService.Error(Strings.ErrorLoadingParameter + " " + Strings.BusAddressString_Generic, "ErrorLoadingParameter");
					}
				}
			}
			else
			{
				_groupBoxDeviceInfo.Visible = false;
			}

			// CAN, CANopen and DeviceNet share one bundled logo, and Profibus has its own. Every
			// other bus takes its image from the factory, if it offers one.
			switch (_nBusType)
			{
				case (int)FdtBusTypes.FdtBus_Can:
				case (int)FdtBusTypes.FdtBus_CanOpen:
				case (int)FdtBusTypes.FdtBus_DeviceNet:
				{
						_lbSlaveId.Text = _factory != null ? _factory.BusSpecificAddressName : Strings.BusAddressString_Generic;
						_pictureBoxBusIcon.Image = Properties.Resources.canopen_logo;
						_pictureBoxBusIcon.SizeMode = PictureBoxSizeMode.Normal;
                        
						break;
					
				}
				case (int)FdtBusTypes.FdtBus_Profibus:
				{	
						_lbSlaveId.Text = _factory != null ? _factory.BusSpecificAddressName : Strings.BusAddressString_Generic;
						_pictureBoxBusIcon.Image = Properties.Resources.profibus_logo;
						_pictureBoxBusIcon.SizeMode = PictureBoxSizeMode.CenterImage;
						break;
					
				}
				default:
				{
						_pictureBoxBusIcon.Visible = false;
						_lbSlaveId.Text = Strings.BusAddressString_Generic; // "Bus Address";

						if (_factory != null)
						{
							_lbSlaveId.Text = _factory.BusSpecificAddressName;

							if (_factory is IFdtCreateDevDescFactory4 && ((IFdtCreateDevDescFactory4) _factory).BusImage != null)
							{
								_pictureBoxBusIcon.Image = ((IFdtCreateDevDescFactory4)_factory).BusImage;
								// The image is stretched only when it exceeds the box. For
								// example, a 64x32 image in a 48x48 box is stretched, and a 32x32
								// image is drawn unscaled.
								if (_pictureBoxBusIcon.Image.Size.Width > _pictureBoxBusIcon.Width ||
									_pictureBoxBusIcon.Image.Size.Height > _pictureBoxBusIcon.Height)
								{
									_pictureBoxBusIcon.SizeMode = PictureBoxSizeMode.StretchImage;
								}
								else
								{
									_pictureBoxBusIcon.SizeMode = PictureBoxSizeMode.Normal;
								}
								_pictureBoxBusIcon.Visible = true;
							}
						}
						break;
					
				}
			}

			// Search for additional controls only if it's needed
			// If there are already possible modifications by the additional control do not call this function
			SearchForAdditionalControls();
			if (this._fdtAddCtrl != null)
			{
				var ctrl = _fdtAddCtrl.GetControl();
				ctrl.Dock = DockStyle.Top;
				// DPI adaptation runs before the panel is sized, so the panel takes the adapted
				// size of the control.
				APEnvironment.DpiAdapter.AdaptControl(ctrl);
				this._addCtrlPanel.Size = new Size(ctrl.Size.Width, ctrl.Size.Height);
				this._addCtrlPanel.Controls.Add(ctrl);
				ctrl.BringToFront();
			}

			//Check if the PLC is already logged in by another editor than this
			if (IsPlcOnline())
			{
				_bPlcOnline = true;
			}

			// Updates the control states like the text box and the along widgets
			UpdateControlStates();

			// Now all changes on the GUI are allowed again
			_bReloadActive = false;
		}

		/// <summary>
		/// Saves the information à la (_tbSlaveId.Text) within the objects (DataStorage)
		/// </summary>
		public void Save(bool bCommit)
		{
			if (_bChanged)
			{
				// the event is triggered, because a value has been changed (_bChanged = true)
				if (_nBusType != (int)CommunicationBusTypes.Device_DTM && errorProvider1.GetError(_tbBusAddress).Equals(String.Empty))
				{
					XmlDocument xmlDoc = null;
					try
					{
						// The connector is fetched again with true immediately before the host
						// parameters are written.
						_conn = _conneditorframe.GetConnector(_conn.ConnectorId, true);
						if (_factory != null)
						{
							if (_factory.ProvidesOwnBusAddressParameter)
							{
								_factory.SetBusAddressToDeviceObject((IParameterSet2)_conn.HostParameterSet, _tbBusAddress.Text);
							}
							else
							{
								// The address is stored as a UINT16 host parameter.
								FdtHelper.SaveSingleHostParameter((IParameterSet2)_conn.HostParameterSet, FdtConstants.PARAM_ID_BUS_ADDRESS, FdtConstants.PARAM_NAME_BUS_ADDRESS, FdtConstants.PARAM_TYPE_UINT16, ChannelType.None, _tbBusAddress.Text, true);
							}

							// Save the custom parameters from the DTM fdt specific contol if some are existing
							if (_fdtAddCtrl != null)
							{
								xmlDoc = FdtIntegration.Singleton.GetDtmParameterXml(_parentFrame.Editor.ObjectGuid);
								if (xmlDoc != null)
									xmlDoc = _fdtAddCtrl.SaveCustomParameter(_conn, xmlDoc);
							}
						}
						else
						{
							FdtHelper.SaveSingleHostParameter((IParameterSet2)_conn.HostParameterSet, FdtConstants.PARAM_ID_BUS_ADDRESS, FdtConstants.PARAM_NAME_BUS_ADDRESS, FdtConstants.PARAM_TYPE_UINT16, ChannelType.None, _tbBusAddress.Text, true);
						}
					}
					catch
					{
						if (_factory != null)
							APEnvironment.MessageService.Information(Strings.ErrorSavingParameter + " (" + _factory.BusSpecificAddressName + ")", "ErrorSavingParameter_FactoryPresent");
						else
							APEnvironment.MessageService.Information(Strings.ErrorSavingParameter + " (" + Strings.BusAddressString_Generic + ")", "ErrorSavingParameter_FactoryNull");
					}
					// The flag is cleared even when the write above threw. A failed save is
					// therefore only reported and is not retried on the next Save.
					_bChanged = false;

					if (_factory != null)
					{
						// Only one of these three paths runs. The standard FDT address, the
						// factory's XML for the document saved by the additional control, and a
						// fresh parameter XML when there is no additional control are mutually
						// exclusive.
						if (_factory.UsesStandardFdtBusAddressMechanism && _conneditorframe != null && _conneditorframe.Editor != null)
						{
							// Cases for devices with information under "/StandardInfo/Position(Address")/dtm:address == address".
							FdtIntegration.Singleton.SetStandardDtmBusAddress(_conneditorframe.Editor.ObjectGuid, _tbBusAddress.Text);
						}
						else if (xmlDoc != null && _parentFrame != null && _parentFrame.Editor != null)
						{
							// Cases for devices with their own kind of setting (xmlDoc) an address, overwritten through the corresponding behaviour of the factory class.
							// That is currently only the case for i/o devices.
							string newXml = _factory.GetXmlForSettingNewBusAddress(xmlDoc, _tbBusAddress.Text);
							// An empty string from the factory means no new XML is applied.
							if (newXml != String.Empty)
							{
								// With no resolver, LoadXml does not fetch external DTDs or
								// entities.
								xmlDoc.XmlResolver = null;
								xmlDoc.LoadXml(newXml);
								FdtIntegration.Singleton.SetDtmParameterXml(_parentFrame.Editor.ObjectGuid, xmlDoc);
							}
						}
						else  if (_fdtAddCtrl == null && _parentFrame != null && _parentFrame.Editor != null)
						{
							// Cases for DTMs which do not need to have a valid bus address, for instance homier or singlechannel pcu DTMs.
							// Moreover the call is necessary to use the case above, for example in case of I/O devices. Because the editor needs a stimulance to reload the dtm_parameterset.
							xmlDoc = FdtIntegration.Singleton.GetDtmParameterXml(_parentFrame.Editor.ObjectGuid);
							if (xmlDoc != null)
							{
								string newXml = _factory.GetXmlForSettingNewBusAddress(xmlDoc, _tbBusAddress.Text);
								if (newXml != String.Empty)
								{
									xmlDoc.XmlResolver = null;
									xmlDoc.LoadXml(newXml);
									FdtIntegration.Singleton.SetDtmParameterXml(_parentFrame.Editor.ObjectGuid, xmlDoc);
								}
							}
						}
						        
					}
				}
			}
		}

		/// <summary>
		/// Changes raised while a reload or teardown is in progress do not mark the page dirty.
		/// </summary>
		private void SetProjectChange(object sender, EventArgs e)
		{
			// Set the changeflag if the value is changed within an additional control off a DTM
			if (!_bReloadActive)
			{
				_bChanged = true;
				_conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
			}
		}

		#endregion

		#region Methodes For PLC Online-State

		private bool IsPlcOnline()
		{
			try
			{
				// Get ObjectGuide of the PLC
				if (_guidPlc == Guid.Empty)
				{
					// The PLC GUID is looked up once and cached in _guidPlc for later calls.
					IMetaObjectStub currentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ConnectorEditorFrame.Editor.ProjectHandle, ConnectorEditorFrame.Editor.ObjectGuid);
					if (currentStub != null)
					{
						// Do not run on outermost network level (ParentObjectGUID == Guid.Empty), stop where is no object (== null)
						while (currentStub != null && currentStub.ParentObjectGuid != Guid.Empty)
							currentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ConnectorEditorFrame.Editor.ProjectHandle, currentStub.ParentObjectGuid);

						_guidPlc = currentStub.ObjectGuid;
					}
				}

				// Get information if the plc is logged in
				if (_guidPlc != Guid.Empty)
				{
					IOnlineDevice internOnlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_guidPlc);
					if (internOnlineDevice != null)
					{
						// When no online device exists, the method returns false without changing
						// _bPlcOnline.
						_bPlcOnline = internOnlineDevice.IsConnected;
						return _bPlcOnline;
					}
				}
			}
			catch
			{
				// Do nothing...
			}

			return false;
		}

		#endregion

		#region State Methodes

		private void OnOnlineStateChanged(object sender, EventArgs e)
		{
			_bPlcOnline = IsPlcOnline();
			UpdateControlStates();
		}

		/// <summary>
		/// This methode is used to update all changable labels and widgets within the DTM Editorpage
		/// </summary>
		private void UpdateControlStates()
		{
			// Only enable the bus address text box if the plc is not online
			if (FdtHelper.GetBusSupport(_nBusType) == FdtBusSupport.BusSupport)
			{
				// The box is editable only in states outside this list, such as NotLoaded or
				// Loaded, while the PLC is offline and the box is not locked. The additional
				// control follows the same rule.
				if (_bDisableBusAddressTextBox || _bPlcOnline ||
					_dtmState == DTMStateEnum.eState_Offline || _dtmState == DTMStateEnum.eState_Online ||
					_dtmState == DTMStateEnum.eState_TransferError || _dtmState == DTMStateEnum.eState_Transferring ||
					_dtmState == DTMStateEnum.eState_Starting)
				{
					_tbBusAddress.Enabled = false;
					if(_fdtAddCtrl != null)
						_fdtAddCtrl.UpdateControlStates(false);
				}
				else
				{
					_tbBusAddress.Enabled = true;
					if(_fdtAddCtrl != null)
						_fdtAddCtrl.UpdateControlStates(true);
				}
			}
			else
			{
				_tbBusAddress.Enabled = false;
			}
			
			// Update the state label
			_lbState.Text = FdtHelper.GetNameForDtmState(_dtmState);
			//Get DTM Version
			_lbDtmVersion.Text = Strings.Unknown;
			if (_dtmState != DTMStateEnum.eState_NotLoaded)
			{
				// A proxy is obtained and disposed on every call, only to read the version.
				IDTMProxy dtmProxy = FdtIntegration.Singleton.GetDtmProxy(_nProjectHandle, _objectGuid);
				if (dtmProxy != null)
				{
					// This is only available in FDT 1.2
					if (dtmProxy.DTMDeviceTypeInfo is Fdt12xTypeInfoProvider)
					{
						IDTMCatalog catalog = FdtIntegration.Singleton.RuntimeFrame.GetDTMCatalog(DataAccessModeEnum.DataAccessModeNotConfigured, FdtIntegration.Singleton);
						if (catalog != null)
						{
							// The catalog is disposed when this block ends. The first catalog
							// entry with the proxy's ProgId supplies the version.
							using (catalog)
							{
								DTMCatalogData.DtmInfoEntry[] dtmInfoArray = catalog.DTMInfoQuery(String.Empty, String.Empty);
								if (dtmInfoArray != null)
								{
									foreach (DTMCatalogData.DtmInfoEntry entry in dtmInfoArray)
									{
										if (entry.ProgId == ((Fdt12xTypeInfoProvider)dtmProxy.DTMDeviceTypeInfo).DtmProgId)
										{
											_lbDtmVersion.Text = entry.Version;
											break;
										}
									}
								}
							}
						}
					}

					// This removes the event dispatcher if it is there
					DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, _objectGuid);
				}
			}
			else
			{
				_lbDtmVersion.Text = Strings.NoDtmVersionIfNotRunning;
			}
		}

		/// <summary>
		/// Identifies the state of the Instance
		/// This methode executes and/or cancels the OEM-Progress-Animation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="dtmID"></param>
		/// <param name="dtmState"></param>
		/// <param name="error"></param>
		public void OnDtmStateChanged(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error)
		{
			// Invoke is synchronous, so the thread that raised the event waits until the UI thread
			// has handled it.
			if (APEnvironment.FrameForm.InvokeRequired)
			{
				APEnvironment.FrameForm.Invoke(new OnDtmPageStateChangedDelegate(OnDtmStateChanged), new object[] { sender, dtmID, dtmState, error });
			}
			else
			{
				// Events for other DTM instances are ignored. The PLC state is re-read only on
				// NotLoaded and Loaded.
				if (dtmID.Equals(_stDtmID))
				{
					_dtmState = dtmState;
					if (_dtmState == DTMStateEnum.eState_NotLoaded)
					{
						_bPlcOnline = IsPlcOnline();
					}
					else if (_dtmState == DTMStateEnum.eState_Loaded)
					{
						_bPlcOnline = IsPlcOnline();
						_lbProgress.Text = Strings.OpModeIdle;
					}
					UpdateControlStates();
				}
			}
		}

		/// <summary>
		/// Shows progress and status when a parameter transfer occurs
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="dtmID"></param>
		/// <param name="progress"></param>
		/// <param name="message"></param>
		/// <param name="show"></param>
		private void OnDtmProgress(object sender, string dtmID, int progress, string message, bool show)
		{
			if (dtmID.Equals(_stDtmID))
			{
				if (show)
				{
					string mess = Strings.ParameterTransfer;
					if (message.Trim() != String.Empty)
					{
						// For example, message "Upload" with progress 40 gives "Upload: 40%". A
						// blank message falls back to the generic parameter-transfer text.
						mess = message + ": " + progress.ToString() + "%";
					}
					else
					{
						mess = mess + ": " + progress.ToString() + "%";
					}
					_lbProgress.Text = mess;
				}
				else
				{
					_lbProgress.Text = Strings.OpModeIdle;
				}
			}
		}

		/// <summary>
		/// Reset progress label if download or upload is finished
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="dtmID"></param>
		/// <param name="success"></param>
		public void OnDtmParameterTransferFinished(object sender, string dtmID, bool success)
		{
			if (dtmID.Equals(_stDtmID))
			{
				_lbProgress.Text = Strings.OpModeIdle;
			}
		}

		#endregion

		#region Slave-ID-/Bus Address-Handling

		/// <summary>
		/// Checks if the new address (e. g. Slave ID) is valid
		/// </summary>
		/// <returns></returns>
		private bool IsValidBusAddress()
		{
			bool bReturn = false;

			try
			{
				// CAN, CANopen and DeviceNet accept 1 to 127, so "0" and "128" are rejected.
				// Profibus accepts 0 to 255, where "0" is valid.
				if (_nBusType == (int)FdtBusTypes.FdtBus_CanOpen)
				{
					// Convert.ToUInt32 throws for empty, negative, non-numeric or overflowing
					// text. The catch turns any of these into an invalid address.
					UInt32 nr = Convert.ToUInt32(_tbBusAddress.Text);
					if (nr > 0 && nr < 128)
					{
						_stOldBusAddress = _tbBusAddress.Text;
						bReturn = true;
					}
				}
				else if (_nBusType == (int)FdtBusTypes.FdtBus_DeviceNet)
				{
					UInt32 nr = Convert.ToUInt32(_tbBusAddress.Text);
					if (nr > 0 && nr < 128)
					{
						_stOldBusAddress = _tbBusAddress.Text;
						bReturn = true;
					}
				}
				else if(_nBusType == (int)FdtBusTypes.FdtBus_Can)
				{
					UInt32 nr = Convert.ToUInt32(_tbBusAddress.Text);
					if (nr > 0 && nr < 128)
					{
						_stOldBusAddress = _tbBusAddress.Text;
						bReturn = true;
					}
				}
				else if (_nBusType == (int)FdtBusTypes.FdtBus_Profibus)
				{
					UInt32 nr = Convert.ToUInt32(_tbBusAddress.Text);
					if (nr >= 0 && nr < 256)
					{
						_stOldBusAddress = _tbBusAddress.Text;
						bReturn = true;
					}
				}
				else if (_factory != null)
				{
					// Other buses delegate to the factory. An exception thrown by the factory also
					// counts as invalid.
					bReturn = _factory.ValidateBusAddress(_tbBusAddress.Text);
				}
				else
				{
					// No address validation. We don't know it. So just say it's ok.
					bReturn = true;
				}
			}
			catch
			{
				// Do nothing
			}

			if (bReturn == false)		//is old scenario where user could specify any way he wants to	
			{
				// Set the Erroprovider
				// Bus type-specific; no Slave-ID actually
				// e.g. "CAN (Other): the input is incorrect!"
				errorProvider1.SetError(_tbBusAddress, Strings.BusAddressString_Generic + ": " + Strings.InvalidEntry);
				return false;
			}
			else
			{
				// The empty text clears the error, which lets Save write the address again.
				errorProvider1.SetError(_tbBusAddress, String.Empty);
				return true;
			}
		}

		#endregion

		private void _tbSlaveId_TextChanged(object sender, EventArgs e)
		{
			//The Editor-Dialog is not loading the object.
			if ( !_bReloadActive && _tbBusAddress.Enabled )
			{
				// Check if the TextBox contains an valid Slave-Id
				if (IsValidBusAddress())
				{
					//Set that something on the object is changed
					SetProjectChange(sender, e);

					// Only controls implementing IFdtAdditionalControl3 receive the new address.
					// This happens only after it has validated.
					if(_fdtAddCtrl != null && _fdtAddCtrl is IFdtAdditionalControl3)
						((IFdtAdditionalControl3)_fdtAddCtrl).SetCustomParameter(CustomParameterType.Address,_tbBusAddress.Text);
				}
			}
		}

		#region IEditorPageAppearance2 Members

		public bool SkipReload
		{
			get
			{
                return true;
			}
		}

		public bool HasOnlineMode
		{
			get
			{
				return true;
			}
		}

		#endregion

		private delegate void OnDtmPageStateChangedDelegate(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error);

	}
}
