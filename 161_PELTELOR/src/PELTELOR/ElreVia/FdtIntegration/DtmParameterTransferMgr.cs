namespace PELTELOR.ElreVia.FdtIntegration
{
	#region Using Directives
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Diagnostics;
	
	using Core = PELTELOR.ElreVia.Core;
	using DeviceObject = PELTELOR.ElreVia.DeviceObject;
	#endregion

	internal class DtmParameterTransferMgr
	{
		private static Core.IProgressCallback _progress;
		private static Guid _objectGuid;

		private static bool _bDownload;

		/// <summary>
		/// All state here is static, so only one transfer is tracked at a time. A second Start
		/// overwrites the guid and the direction of the first.
		/// </summary>
		private static bool _bIsBusy = false;

		#region Internals
		internal static void Start( Guid objectGuid, bool bDownload)
		{
			_bDownload = bDownload;
			_objectGuid = objectGuid;
			_bIsBusy = true;
			// Without a frame no progress display is opened, yet IsBusy still reports true until
			// Finish is called.
			if (APEnvironment.Engine.Frame != null)
			{
				_progress = APEnvironment.Engine.Frame.StartLengthyOperation();
				_progress.Abortable = true;
				if (_bDownload)
					_progress.NextTask(Strings.DownloadingParameters, 100, "%");
				else
					_progress.NextTask(Strings.UploadingParameters, 100, "%");
			}
		}
		
		internal static void Progress(string stDtmID, int nProgress, string stMessage)
		{
			if (_progress != null)
			{
				if (_progress.Aborting)
				{
					//> "ParameterCancelTransferChecked" checks if the dtm is locked 
					//> simply displays the aborting GUI
					_progress.Finish();
					_progress = null;
					// A false result means the transfer was not really aborted. The progress
					// display is then reopened so that later Progress calls still have a target.
					if (!FdtIntegration.Singleton.ParameterCancelTransferChecked(FdtIntegration.Singleton.FdtProjectHandle, _objectGuid))
					{
						//> restart if it was not a real abort - should not occur
						_progress = APEnvironment.Engine.Frame.StartLengthyOperation();
						_progress.Abortable = true;
						_progress.NextTask(Strings.ParameterTransferContinuingAfterAbort, 100, "%");
					}
					else
					{
						return;
					}
				}

				// This is checked again because the abort branch above may have set _progress to
				// null.
				if (_progress != null)
				{
					string stMessageString = string.Empty;

					// stMessage must not be null, or Trim throws. For example, "Reading" with 40
					// gives "Reading: 40%", while a blank message gives just "40%".
					if (stMessage.Trim() != string.Empty)
						stMessageString = stMessage + ": " + nProgress.ToString() + "%";
					else
						stMessageString = nProgress.ToString() + "%";

					// The absolute value is read against the task total of 100 set in Start, so
					// nProgress is expected to run from 0 to 100.
					if (_progress is Core.IProgressCallback2)
						((Core.IProgressCallback2)_progress).TaskProgressAbsolute(stMessageString, nProgress);
					else
						_progress.TaskProgress(stMessageString);

				}
			}
		}

		internal static void Finish()
		{
			// The busy flag is cleared even when an abort has already closed and released the
			// progress display.
			_bIsBusy = false;
			if (_progress != null)
			{
				_progress.Finish();
				_progress = null;
			}
		}

		internal static bool IsBusy { get { return _bIsBusy; } }
		#endregion
	}

	public class CommDtmInfo
	{
		private string _stDeviceName = string.Empty;
		private Guid _objectGuid = Guid.Empty;

		private OEMFDTContainer.Runtime.TypeInfoProvider _info;

		private Dictionary<string, Fdt.BusCategory[]> _channels = new Dictionary<string, Fdt.BusCategory[]>();
		private List<string> _stProtocols = new List<string>();

		public CommDtmInfo(string stDeviceName, Guid objectGuid, Dictionary<string, Fdt.BusCategory[]> channels, OEMFDTContainer.Runtime.TypeInfoProvider info)
		{
			_stDeviceName= stDeviceName;
			_objectGuid = objectGuid;
			_channels = channels;
			_info = info;
		}

		public string DeviceName { get { return _stDeviceName; } }
		public Guid ObjectGuid { get { return _objectGuid; } }
		public Dictionary<string, Fdt.BusCategory[]> Channels { get { return _channels; } }


		public OEMFDTContainer.Runtime.TypeInfoProvider DtmTypeInfo { get { return _info; } }

		public string DtmName { get { return _info.Name; } }
		public string Vendor { get { return _info.Vendor; } }
		public string Version { get { return _info.Version; } }
	}

	internal class MessedUpTopologyResolver
	{
		private List<MessedUpDtm> _messedUpDtms = new List<MessedUpDtm>();

		private bool _bIsCleaningUp = false;

		private Guid _guidParentObject = Guid.Empty;
		private DeviceObject.IDeviceCollection _allDevices;

		private int _nProjectHandle = -1;
		private OEMFDTContainer.Runtime.IFrameProject _frameProject;

		private bool _bCreateNewDtms = false;

		internal void AddDtm(MessedUpDtm dtm)
		{
			// Null entries and entries already present in the list are ignored.
			if (dtm != null && !_messedUpDtms.Contains(dtm))
				_messedUpDtms.Add(dtm);
		}

		internal List<MessedUpDtm> MessedUpDtms { get { return _messedUpDtms; } }

		/// <summary>
		/// Only the first entry with the given object guid is renamed. An unknown guid changes
		/// nothing.
		/// </summary>
		internal void SetMessedUpDtmDeviceName(string stDeviceName, Guid objectGuid)
		{
			for (int i=0; i<_messedUpDtms.Count; i++)
			{
				if (_messedUpDtms[i].ObjectGuid == objectGuid)
				{
					_messedUpDtms[i].DeviceName = stDeviceName;
					break;
				}
			}
		}
		
		internal void ConfigureCleaningAction(bool bCreateNewDtms, int nProjectHandle, OEMFDTContainer.Runtime.IFrameProject frameProject, Guid guidParentObject, string stDeviceName, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_frameProject = frameProject;
			_guidParentObject = guidParentObject;
			_bCreateNewDtms = bCreateNewDtms;
			for (int i=0; i<_messedUpDtms.Count; i++)
			{
				if (_messedUpDtms[i].ObjectGuid == objectGuid)
				{
					_messedUpDtms[i].DeviceName = stDeviceName;
					break;
				}
			}
		}
		
		internal void CleanUp()
		{
			_bIsCleaningUp = true;

			// The assertion only fires in debug builds. ConfigureCleaningAction has to run before
			// this method, otherwise the project handle is still -1.
			Debug.Assert(_nProjectHandle > -1, "CleanUp() has been called with out a valid configuration");

			// Any exception stops the remaining removals and re-adds. It is only reported to the
			// user, and the list is left unchanged.
			try
			{
				Guid guidAddDevCmd = new Guid("B3FFC7BE-394A-4e9c-8E85-2FE445849EF6"); 
			
				// Entries are processed last-to-first, but the list itself is never shortened
				// here, so every entry is still present for the re-add pass below.
				for (int i=_messedUpDtms.Count-1; i>=0; i--)
				{
					if (_messedUpDtms[i].DtmDeviceTypeInfo != null && _frameProject != null)
					{
						FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Debug, ToString(),
							"[" + _messedUpDtms[i].DtmDeviceTypeInfo.Name + "] Cleaning up DTM...");

						_frameProject.Topology.RemoveDTM(_messedUpDtms[i].DtmID, _messedUpDtms[i].ParentDtmID, false);
						_frameProject.DTMs.RemoveDTM(_messedUpDtms[i].DtmID, true);
					}
					
					if (_messedUpDtms[i].ObjectGuid != Guid.Empty)
					{
						// A topology record exists only for entries that were given a DTM id.
						if (_messedUpDtms[i].DtmID != string.Empty)
							FdtHelper.RemoveProjectTopologyRecord(_messedUpDtms[i].DtmID, _messedUpDtms[i].ObjectGuid.ToString(), _frameProject.ProjectID, _nProjectHandle);

						APEnvironment.ObjectMgr.RemoveObject(_nProjectHandle, _messedUpDtms[i].ObjectGuid);

					}

					if (_messedUpDtms[i].DtmDeviceTypeInfo != null)
						FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Debug, ToString(),
							"[" + _messedUpDtms[i].DtmDeviceTypeInfo.Name + "] Cleaned up DTM successfully.");
				}

				//Create new DTMs if needed
				if (_bCreateNewDtms)
				{
					// This pass runs first-to-last, and i is passed on as the position argument.
					// The re-added devices therefore keep the order they have in the list.
					for (int i=0; i<_messedUpDtms.Count; i++)
					{
						if (_messedUpDtms[i].DtmDeviceTypeInfo == null)
							continue;

						FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Debug, 
							ToString(), "[" + _messedUpDtms[i].DtmDeviceTypeInfo.Name + "] Adding DTM...");

						Core.Commands.IStandardCommand cmd = APEnvironment.Engine.CommandManager.GetCommand(guidAddDevCmd) as Core.Commands.IStandardCommand;
						if (cmd != null)
						{
							string[] info = CreateAddDeviceArguments(_messedUpDtms[i], _nProjectHandle, i, _guidParentObject);
							if (info != null)
							{
								cmd.ExecuteBatch(info);
								FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Debug, 
									ToString(), "[" + _messedUpDtms[i].DtmDeviceTypeInfo.Name + "] Added DTM successfully...");
							}
							else
							{
								string stMessage = String.Format(Strings.ErrorAddingDtmtoProject, _messedUpDtms[i].DtmDeviceTypeInfo.Name) + " " + Strings.ErrorDtmNotInstalled;
								APEnvironment.MessageService.Error(stMessage, "ErrorAddingDtmtoProject");
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				APEnvironment.MessageService.Error(exc.Message, "ErrorCleanUpFailed");
			}
		}

		private string[] CreateAddDeviceArguments(MessedUpDtm messedUpDtm, int nProjectHandle, int nIndex, Guid guidParentObject)
		{
			string[] stArguments = null;
			
			// The device repository is read once per resolver and then reused for every entry.
			if (_allDevices == null)
				_allDevices = APEnvironment.DeviceRepository.GetAllDevices();
			
			// Only Fdt12x type info carries a ProgId. Any other kind yields null, which the caller
			// reports as a DTM that is not installed.
			if (_allDevices != null && messedUpDtm.DtmDeviceTypeInfo is OEMFDTContainer.Runtime.Fdt12xTypeInfoProvider)
			{
				string stProgID = ((OEMFDTContainer.Runtime.Fdt12xTypeInfoProvider)messedUpDtm.DtmDeviceTypeInfo).DtmProgId;

				foreach (DeviceObject.IDeviceDescription devDesc in _allDevices.GetDevicesOfVendor(messedUpDtm.DtmDeviceTypeInfo.Vendor))
				{
					// A device matches when both the vendor's dtmProgID attribute and the device
					// name agree. If several devices match, the last one wins.
					if (devDesc.Attributes["dtmProgID"] != null && devDesc.Attributes["dtmProgID"] == stProgID &&
						devDesc.DeviceInfo.Name == messedUpDtm.DtmDeviceTypeInfo.Name)
					{
						// The argument order is handle, parent guid, position, type, id, version,
						// name. The type is written in base 10.
						stArguments = new string[]
						{	
							nProjectHandle.ToString(),
							guidParentObject.ToString(),
							nIndex.ToString(),
							Convert.ToString(devDesc.DeviceIdentification.Type, 10),
							devDesc.DeviceIdentification.Id,
							devDesc.DeviceIdentification.Version,
							messedUpDtm.DeviceName
						};
					}
				}
			}

			return stArguments;
		}

		internal bool IsCleaningUp 
		{
			get {return _bIsCleaningUp; }
			set { _bIsCleaningUp = value; }
		}
	}

	internal class MessedUpDtm
	{
		private string _stDeviceName = string.Empty;
		private Guid _objectGuid = Guid.Empty;
		private string _stDtmID = string.Empty;
		private string _stParentDtmID = string.Empty;
		private OEMFDTContainer.Runtime.TypeInfoProvider _dtmDeviceTypeInfo;

		internal MessedUpDtm (string stDeviceName, Guid objectGuid, string stDtmID, string stParentDtmID, OEMFDTContainer.Runtime.TypeInfoProvider info)
		{
			_objectGuid = objectGuid;
			_stDtmID = stDtmID;
			_stParentDtmID = stParentDtmID;
			_dtmDeviceTypeInfo = info;
			_stDeviceName = stDeviceName;
		}

		internal Guid ObjectGuid { get { return _objectGuid; } }
		internal string DtmID { get { return _stDtmID; } }
		internal string ParentDtmID { get { return _stParentDtmID; } }
		internal OEMFDTContainer.Runtime.TypeInfoProvider DtmDeviceTypeInfo { get { return _dtmDeviceTypeInfo; } }

		internal string DeviceName { get { return _stDeviceName; } set { _stDeviceName = value; } }
	}

	internal class DtmFunctionStorage
	{
		#region Variables
		private List<DtmFunctionStorageElement> _storage = new List<DtmFunctionStorageElement>();
		#endregion

		#region Constructor
		internal DtmFunctionStorage() { }
		#endregion

		#region Internals
		/// <summary>
		/// The result is false when a function with the same FunctionId is already stored for this
		/// object guid. The first function for a guid creates its element.
		/// </summary>
		internal bool AddFunctionToStorage (Fdt.Dtm.Functions.UiFunction function, string stDtmObjectGuid)
		{
			bool bAdded = false;
			DtmFunctionStorageElement existingElement = FindStorageElement(stDtmObjectGuid);
			if (existingElement != null)
			{
				// search if the function is already part of our storage
				bool bFound = false;
				foreach (Fdt.Dtm.Functions.UiFunction uif in existingElement.UiFunctions)
				{
					if (uif.FunctionId == function.FunctionId)
					{
						bFound = true;
						break;
					}
				}

				if (bFound == false)
				{
					existingElement.UiFunctions.Add(function);
					bAdded = true;
				}
			}
			else
			{
				DtmFunctionStorageElement newElement = new DtmFunctionStorageElement(stDtmObjectGuid, function);
				_storage.Add(newElement);
				bAdded = true;
			}

			return bAdded;
		}

		internal void RemoveFunctionFromStorage(int nFunctionId, string stDtmObjectGuid)
		{
			DtmFunctionStorageElement existingElement = FindStorageElement(stDtmObjectGuid);
			if (existingElement != null)
			{
				foreach (Fdt.Dtm.Functions.UiFunction uif in existingElement.UiFunctions)
				{
					if (uif.FunctionId == nFunctionId)
					{
						// The loop has to stop right after Remove, because continuing the foreach
						// over the changed list would throw.
						existingElement.UiFunctions.Remove(uif);
						break;
					}
				}
			}
		}

		internal void RemoveFunctionFromStorage(Fdt.Dtm.Functions.UiFunction function, string stDtmObjectGuid)
		{
			DtmFunctionStorageElement existingElement = FindStorageElement(stDtmObjectGuid);
			if (existingElement != null)
				existingElement.UiFunctions.Remove(function);
		}

		internal void RemoveDtmFromStorage(string stDtmId)
		{
			DtmFunctionStorageElement existingElement = FindStorageElement(stDtmId);
			if (existingElement != null)
				_storage.Remove(existingElement);
		}
		
		/// <summary>
		/// The result is null, not an empty list, when nothing is stored for the id. The list
		/// returned is the stored one, so changes made to it affect the storage.
		/// </summary>
		internal List<Fdt.Dtm.Functions.UiFunction> GetFunctionList(string stDtmId)
		{
			DtmFunctionStorageElement function = FindStorageElement(stDtmId);
			
			if (function != null)
				return function.UiFunctions;

			return null;
		}
		#endregion

		#region Privates
		private DtmFunctionStorageElement FindStorageElement(string stDtmId)
		{
			foreach (DtmFunctionStorageElement element in _storage)
			{
				// The match is an exact, case-sensitive string comparison.
				if (element.DtmId.Equals(stDtmId))
					return element;
			}

			return null;
		}
		#endregion

		#region Cleanup
		internal void ClearStorage()
		{
			_storage.Clear();
		}
		#endregion
	}

	internal class DtmFunctionStorageElement
	{
		#region Variables
		private string _stDtmId = string.Empty;
		private List<Fdt.Dtm.Functions.UiFunction> _functions = new List<Fdt.Dtm.Functions.UiFunction>();
		#endregion

		#region Constructor
		internal DtmFunctionStorageElement(string stDtmId, Fdt.Dtm.Functions.UiFunction uiFunction)
		{
			_stDtmId = stDtmId;
			_functions.Add(uiFunction);
		}
		#endregion

		#region Properties
		internal string DtmId 
		{ 
			get { return _stDtmId; } 
			set { _stDtmId = value; }
		}

		internal List<Fdt.Dtm.Functions.UiFunction> UiFunctions 
		{ 
			get { return _functions; } 
			set { _functions = value; }
		}
		#endregion
	}

	internal class MovableDtmsStorage
	{
		/// <summary>
		/// Exported nodes are keyed by DTM id, and the second map links each object guid to its
		/// current DTM id. The two maps are kept in step.
		/// </summary>
		private Dictionary<string, Fdt.Frame.ImportExport.DtmNode> _movableDtms = new Dictionary<string, Fdt.Frame.ImportExport.DtmNode>();
		private Dictionary<Guid, string> _objectGuidToDtmId = new Dictionary<Guid,string>();

		internal MovableDtmsStorage() { }

		internal bool ContainsExportData (Guid objectGuid)
		{
			try
			{
				return _objectGuidToDtmId.ContainsKey(objectGuid);
			}
			catch
			{
				return false;
			}
		}

		internal bool RemoveDtmFromStorage (Guid objectGuid)
		{
			string stDtmId = null;
			_objectGuidToDtmId.TryGetValue(objectGuid, out stDtmId);
			if (stDtmId != null)
			{
				try
				{
					_movableDtms.Remove(stDtmId);
					_objectGuidToDtmId.Remove(objectGuid);
					return true;
				}
				catch
				{
					return false;
				}
			}

			return false;
		}

		internal bool AddOrUpdateDtmInStorage (Guid objectGuid)
		{
			//> find corresponding stDtmID
			string stDtmId = FdtIntegration.Singleton.GetDtmIDFromMetaObject(FdtIntegration.Singleton.FdtProjectHandle, objectGuid);
			// If the meta object has no DTM id, the id stored during an earlier export is used
			// instead.
			if (stDtmId == string.Empty)
				if (!_objectGuidToDtmId.TryGetValue(objectGuid, out stDtmId))
					return false;

			//> get frame project
			OEMFDTContainer.Runtime.IFrameProject frameProject = FdtHelper.GetFrameProject(stDtmId);
			if (frameProject != null)
			{
				//> get exported data
				Fdt.Frame.ImportExport.DtmNode dtmNode = null;
				dtmNode = frameProject.DTMs.ExportDTM(stDtmId);

				//> add or update storage
				if (dtmNode != null)
				{
					//> update if dtm id exist in storage
					if (_movableDtms.ContainsKey(stDtmId))
						_movableDtms[stDtmId] = dtmNode;
					else
					{
						//> or add if objectguid is not part of storage
						if (_objectGuidToDtmId.ContainsKey(objectGuid))
						{
							// When the guid already pointed to a different DTM id, the old node is
							// dropped. This leaves one exported node per guid.
							_movableDtms.Remove(_objectGuidToDtmId[objectGuid]);
							_objectGuidToDtmId[objectGuid] = stDtmId;
						}
						else
							_objectGuidToDtmId.Add(objectGuid, stDtmId);

						_movableDtms.Add(stDtmId, dtmNode);
					}

					return true;
				}
			}
			
			return false;
		}

		internal Fdt.Frame.ImportExport.DtmNode TakeExportedDataFromStorage (Guid objectGuid, bool bRemoveData)
		{
			//> get corresponding dtm id
			string stDtmId = FdtIntegration.Singleton.GetDtmIDFromMetaObject(FdtIntegration.Singleton.FdtProjectHandle, objectGuid);
			if (stDtmId == string.Empty)
				if (!_objectGuidToDtmId.TryGetValue(objectGuid, out stDtmId))
					return null;

			//> find and remove exported data
			Fdt.Frame.ImportExport.DtmNode dtmNode = null;
			// The node is returned even when bRemoveData is false, and in that case the storage
			// keeps it.
			if (_movableDtms.TryGetValue(stDtmId, out dtmNode) && bRemoveData)
			{
				_objectGuidToDtmId.Remove(objectGuid);
				_movableDtms.Remove(stDtmId);
			}

			return dtmNode;
		}
		#region Cleanup
		internal void ClearStorage()
		{
			_movableDtms.Clear();
			_objectGuidToDtmId.Clear();
		}
		#endregion
	}

	public class DtmInformationExchange : IDtmInformationExchange
	{
		private OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry _info;
		private int _nIndex;	//> index of "DeviceType" in "DtmInfoEntry"

		private Icon _icon;
		private Bitmap _bitmap;

		private IList<string> _supportedProtocols = new List<string>();

		private string _stDtmType = string.Empty;

		private string _stSoftwareRevision  = string.Empty;
		private string _stHardwareRevision = string.Empty;
		private string _stDeviceTypeId = string.Empty;
		private string _stFdtXml = string.Empty;

		public DtmInformationExchange(OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry info, int nIndex)
		{
			//> repack parameters
			OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfoEntry deviceTypeInfo = info.DeviceTypes[nIndex];
			_info = info;
			_icon = deviceTypeInfo.DeviceIcon;
			// Anything other than a communication or gateway category is reported as "device".
			_stDtmType = "device";
			_nIndex = nIndex;

			if (deviceTypeInfo.DTMType == Fdt.Dtm.DtmCategory.Communication)
				_stDtmType = "communication";
			else if (deviceTypeInfo.DTMType == Fdt.Dtm.DtmCategory.Gateway)
				_stDtmType = "gateway";

			foreach (OEMFDTContainer.Runtime.DTMCatalogData.ProtocolEntry protocolInfo in deviceTypeInfo.SupportedProtocols)
				_supportedProtocols.Add (protocolInfo.ProtocolId.ToString().ToUpperInvariant());

			// When a device type has exactly one identification and the entry holds several device
			// types, that single identification is used, and a missing icon falls back to the
			// first device type's icon.
			if (deviceTypeInfo.DeviceIdentifications.Length == 1 && info.DeviceTypes.Length > 1)
			{
				if (_icon == null)
					_icon = info.DeviceTypes[0].DeviceIcon;

				_stFdtXml = deviceTypeInfo.DeviceIdentifications[0].FDTXmlType;
				_stDeviceTypeId = deviceTypeInfo.DeviceIdentifications[0].DeviceTypeId.Value;
				_stSoftwareRevision  = deviceTypeInfo.DeviceIdentifications[0].SoftwareRevision.Value;
				_stHardwareRevision = deviceTypeInfo.DeviceIdentifications[0].HardwareRevision.Value;
			}
			else
			{
				// Otherwise nIndex, the device type index, is also used to pick the
				// identification, so that list must have more than nIndex elements.
				_stFdtXml = deviceTypeInfo.DeviceIdentifications[nIndex].FDTXmlType;
				_stDeviceTypeId = deviceTypeInfo.DeviceIdentifications[nIndex].DeviceTypeId.Value;
				_stSoftwareRevision = deviceTypeInfo.DeviceIdentifications[nIndex].SoftwareRevision.Value;
				_stHardwareRevision = deviceTypeInfo.DeviceIdentifications[nIndex].HardwareRevision.Value;
			}

			// Any failure while reading the bitmaps is ignored, and Bitmap then stays null.
			try
			{
				OEMFDTContainer.Runtime.BitmapCollection deviceBitmaps = new OEMFDTContainer.Runtime.BitmapCollection(deviceTypeInfo.FDTXml);
				if (deviceBitmaps != null)
					_bitmap = deviceBitmaps.GetBitmap(OEMFDTContainer.Runtime.DTMDeviceState.Online);
			}
			catch
			{
			}
		}

		#region IDtmInformationExchange Members
		public string DtmName { get { return _info.Name; } }
		public string DeviceName { get { return _info.DeviceTypes[_nIndex].Name; } }
		public string Vendor { get { return _info.Vendor.Name; } }
		public string DtmType { get { return _stDtmType; } }
		public string ProgId { get { return _info.ProgId; } }
		public string Version { get { return _info.Version.ToString(); } }
		public string FdtVersion { get { return _info.FdtVersion.ToString(); } }
		public Icon Icon { get { return _icon; } }
		public Bitmap Bitmap { get { return _bitmap; } }
		public IList<string> SupportedProtocols { get { return _supportedProtocols; } }

		public string FdtXml { get { return _info.FdtXml; } }
		public string FdtDeviceTypeXml { get { return _info.DeviceTypes[_nIndex].FDTXml; } }

		public string FdtXmlType { get { return _stFdtXml; } }

		public string SoftwareRevision { get { return _stSoftwareRevision; } }
		public string HardwareRevision { get { return _stHardwareRevision; } }
		public string DeviceTypeId { get { return _stDeviceTypeId; } }
		#endregion
	}
}
