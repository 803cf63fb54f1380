/*
 * Static helpers used by the FDT integration around its DTMs and device objects. They store and
 * read host parameters on connectors, find frame projects and top-level object GUIDs by walking
 * object parents, and pick device-description factories by bus type. They map DTM categories,
 * application IDs and states to enums and display strings, filter FDT log messages before
 * marshalling them to the UI thread, and manage temp and bulk-data folders, topology records and
 * unique object names. Shared static state is the factory dictionary and two logging and topology
 * flags; factory lookups return null until DevDescFactories is assigned.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Core.SensitiveOperation;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtOemFrameManager;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Xml;
using Fdt.Dtm.Functions;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.FdtIntegration
{
	public static class FdtHelper
	{
        /// <summary>
        /// Backing dictionary for all factory lookups below; while it is null, GetBusSupport
        /// reports NONE for any bus type outside its fixed cases, and the UUID and OEM lookups
        /// return null.
        /// </summary>
        internal static IDictionary<Guid, IFdtCreateDevDescFactory3> DevDescFactories { get { return s_devDescFactories; } set { s_devDescFactories = value; } }

		#region Helper methods for accessing system parameters
		/// <summary>Saves a system parameter</summary>
		/// <param name="paramset">The parameter set.</param>
		/// <param name="lParamID">The parameter ID to save.</param>
		/// <param name="stName">The parameter name.</param>
		/// <param name="stParamType">The parameter type.</param>
		/// <param name="stValue">The new values.</param>
		/// 
		internal static void SaveSingleHostParameter( IParameterSet paramset, long lParamID, string stName, string stParamType, ChannelType channeltype, string stValue, bool bDownload )
		{
			/// Remove Old Param if it already exists.
			if(paramset.Contains(lParamID))
			{
				// An existing entry is looked up and removed first, because AddParameter is then
				// called with the same ID and the new entry fully replaces the old one, including
				// its access rights and type.
				IParameter oldPar = paramset.GetParameter(lParamID);
				if(oldPar != null)
				{
					paramset.RemoveParameter(lParamID);
					oldPar = null;
				}
			}

			/// Add Parameter
			IParameter param = paramset.AddParameter(
				lParamID,
				stName,
                AccessRight.ReadWrite,
                AccessRight.ReadWrite,
				channeltype,
				stParamType );

			/// Write Values
			if( param != null )
			{
                // String-typed parameters are stored quoted, e.g. abc becomes 'abc';
                // LoadSingleHostParameter strips the quotes again when reading.
                if (stParamType == FdtConstants.PARAM_TYPE_STRING)
                {
                    stValue = FdtHelper.WrapInHighCommas(stValue);
                }

                param.Value = stValue;
                // The download flag is applied only when the parameter implements IParameter4;
                // older parameter objects just get the value.
                if (param is IParameter4)
                    ((IParameter4)param).SetDownload(bDownload);
			}
		}

		/// <summary>
		/// Reads the stored value of a host parameter with its surrounding quotes removed, e.g.
		/// 'abc' gives abc; a null connector or an absent ID gives an empty string.
		/// </summary>
		internal static string LoadSingleHostParameter(IConnector conn, long lParamID)
		{
			if(conn != null && conn.HostParameterSet.Contains(lParamID))
			{
                return FdtHelper.StripHighCommas(conn.HostParameterSet.GetParameter(lParamID).Value);
			}

			return String.Empty;
		}
		#endregion
    
        /// <summary>
        /// Only the presence of the OnlineConnection/SafetyPopup customization value matters here;
        /// its content is never inspected.
        /// </summary>
        internal static string GetOemProductName()
        {
            object safetyPopup = APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup");
            if (safetyPopup != null)
                return FdtConstants.OEM_NAME_SOMACHINE;
            else
                return String.Empty;
        }

        internal static int GetFdtProjectHandle()
        {
            return FdtIntegration.Singleton.FdtProjectHandle;
        }

        /// <summary>
        /// Null-aware byte comparison: two nulls are equal, one null is not, then the lengths and
        /// every byte must match, so {1,2} vs {1,2} gives true and {1,2} vs {1,3} stops at index 1
        /// with false.
        /// </summary>
        internal static bool ArrayEquals(byte[] array1, byte[] array2)
        {
            if (array1 == null)
            {
                return (array2 == null);
            }
            else
            {
                if (array2 == null)
                    return false;
            }
            if (array1.Length != array2.Length)
                return false;
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string when the frame manager is absent or does not implement
        /// IFdtOemFrameManager2; otherwise the OEM result is cast to string, so a non-string result
        /// would throw.
        /// </summary>
        internal static string GetExternalModuleDescription(string stProgID, string stModuleName)
        {

            IFdtOemFrameManager2 fm2 = APEnvironment.FdtOemFrameMgrOrNull as IFdtOemFrameManager2;
            if (fm2 != null)
            {
                object ret = fm2.GetOemExtensionItem(OemExtensionItem.ExternalModuleDescription, Guid.Empty, new string[] { stProgID, stModuleName });
                return (string)ret;
            }
            else
                return String.Empty;
        }

		/// <summary>
		/// Returns the first project in FrameProjectList order whose own ID matches, or that holds
		/// a DTM node with that node ID or a comm channel node with that channel ID; null if none
		/// do.
		/// </summary>
		internal static OEMFDTContainer.Runtime.IFrameProject GetFrameProject(string stDtmID)
        {
            foreach (OEMFDTContainer.Runtime.IFrameProject frameProject in FdtIntegration.Singleton.FrameProjectList.Values)
            {
                if(frameProject.ProjectID == stDtmID)
                {
                    return frameProject;
                }

                foreach(ITopologyNode node in frameProject.Topology.AllNodes)
                {
                    // The && operators bind tighter than ||, so this reads as (DTM node with
                    // matching NodeID) or (channel node with matching ChannelID).
                    if(node is IDTMTopologyNode && node.NodeID == stDtmID || node is ICommChannelNode && ((ICommChannelNode)node).ChannelID == stDtmID)
                    {
                        return frameProject;
                    }
                }
            }

            return null;
        }

        internal static OEMFDTContainer.Runtime.IFrameProject GetFrameProjectByCommDtmID(string stDtmID)
        {
            // Check if passed DTMID is not the Project GUID
            // If so this must be a CommDTM
            // Use the ParentGUID and compare against any project in the FrameProjectList
            Guid gDTMID = FdtIntegration.Singleton.GetDeviceObjectGuid(stDtmID);
            // The GUID is replaced by its top-level ancestor when one is found and differs, so a
            // nested comm DTM resolves to the object that owns the frame project.
            Guid ParentGUID = GetTopLevelDeviceObjectGuid( FdtIntegration.Singleton.FdtProjectHandle, gDTMID);

            if(gDTMID!=ParentGUID && ParentGUID!=Guid.Empty)
                gDTMID=ParentGUID;

            foreach (OEMFDTContainer.Runtime.IFrameProject frameProject in FdtIntegration.Singleton.FrameProjectList.Values)
            {
                // The match uses Guid.ToString in its default hyphenated form, so a ProjectID
                // stored in another text format of the same GUID would not match here.
                if (frameProject.ProjectID == gDTMID.ToString())
                {
                    return frameProject;
                }
            }
            return null;
        }

		/// <summary>
		/// Walks ParentObjectGuid links upward from the given object and returns the first one with
		/// no parent, e.g. child -&gt; parent -&gt; root returns root's GUID; a missing stub or any
		/// exception yields Guid.Empty.
		/// </summary>
		internal static Guid GetTopLevelDeviceObjectGuid(int nProjectHandle, Guid objectGuid)
		{
			try
			{
				var mo = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, objectGuid);

				// if there is a direct parent we go up
				while (mo != null)	
				{
					if (mo.ParentObjectGuid == Guid.Empty)
						return mo.ObjectGuid;

					mo = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, mo.ParentObjectGuid);

				}
			}
			catch
			{}

			return Guid.Empty;
		}

		/// <summary>
		/// Reads ParentDtmGuid from either the newer FdtObjectProperty2 or the older
		/// DTMObjectProperty, chosen by the flag; a missing object or property gives Guid.Empty,
		/// and unlike its neighbours this method does not catch exceptions.
		/// </summary>
		internal static Guid GetCommChannelGuidFromMetaObject(int nProjectHandle, Guid objectGuid, bool bUseNewSchoolObjectProperty)
		{
			var mo = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, objectGuid);
			if (mo != null)
			{
				if (bUseNewSchoolObjectProperty)
				{
					var objProp = mo.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
					if (objProp != null)
						return objProp.ParentDtmGuid;
				}
				else
				{
					var objProp = mo.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY) as DTMObjectProperty;
					if (objProp != null)
						return objProp.ParentDtmGuid;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// For a device object carrying the selected DTM property, its stored ProjectID is
		/// returned; in every other case, including an empty GUID or a swallowed exception, the
		/// result falls back to the string form of the top-level object GUID.
		/// </summary>
		internal static string GetProjectIDFromMetaObject(int nProjectHandle, Guid objectGuid, bool bUseNewSchoolObjectProperty)
		{
			if (objectGuid != Guid.Empty)
			{
				try
				{
					var mo = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(nProjectHandle, objectGuid);

					if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.ObjectType))
					{
						if (bUseNewSchoolObjectProperty)
						{
							var objProp = mo.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
							if (objProp != null)
								return objProp.ProjectID;
						}
						else
						{
							var objProp = mo.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY) as DTMObjectProperty;
							if (objProp != null)
								return objProp.ProjectID;
						}
					}
					// ElreVia device object is not contained within an DEV DTM (-->ElreVia+ Device case)
				}
				catch
				{} 
			}
			// This fallback also covers the case the comment above describes, where the device
			// object sits outside any device DTM and its top-level object acts as the project ID.
			return FdtHelper.GetTopLevelDeviceObjectGuid(nProjectHandle, objectGuid).ToString();
		}

		/// <summary>
		/// Flag stored here only; its default is true from the field below, and callers elsewhere
		/// read and reset it.
		/// </summary>
		internal static bool WarnUserOfIncompatibleTopology
		{
			get
			{
				return _bWarnUserOfIncompatibleTopology;
			}
			set
			{
				_bWarnUserOfIncompatibleTopology = value;
			}
		}

		/// <summary>
		/// The catalog path is kept in the option storage under the FDT subkey; a missing value or
		/// one that is not a string reads as an empty string.
		/// </summary>
		internal static string DTMCatalog
		{
			get
			{
                if (FdtHelper.OptionKey.HasValue(FdtConstants.DTM_CATALOG, typeof(string)))
                {
                    return (string)FdtHelper.OptionKey[FdtConstants.DTM_CATALOG];
                }
                else
                    return string.Empty;
			}
			set
			{
                FdtHelper.OptionKey[FdtConstants.DTM_CATALOG] = value;
			}
		}

        /// <summary>
        /// Each access calls CreateSubKey again on the TargetSystemDB root, so callers always get
        /// the FDT subkey, created on first use.
        /// </summary>
        internal static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.TargetSystemDB).CreateSubKey(FdtConstants.SUB_KEY);
            }
        }

		private static bool _bWarnUserOfIncompatibleTopology = true;

		/// <summary>
		/// When true, HideScaryMessageFromEndUser lets error events reach the message view even
		/// outside verbose mode; set through EnableLoggingOfErrorsTemporarily.
		/// </summary>
		private static bool _bLogErrorsTemporarily = false;

		#region OEM FDT

        private static IDictionary<Guid, IFdtCreateDevDescFactory3> s_devDescFactories = null;


        /// <summary>
        /// The listed bus types are always fully supported; any other type is fully supported only
        /// if a registered OEM factory declares it in SupportedBusTypes.
        /// </summary>
        internal static BusSupportEnum GetBusSupport(int nBusType)
        {
            switch (nBusType)
            {
                case 17://CAN
                case 18://CANOpenSlav
                case 19://CANMaster 
                case 32://ProfiBus
                case 33://ProfiMaster
                    return BusSupportEnum.FULL;
                default:
                    if (GetDevdescFactoryFromOEM(nBusType) != null)
                        return BusSupportEnum.FULL;
                    return BusSupportEnum.NONE;
            }
        }

        /// <summary>
        /// Only factories implementing IFdtCreateDevDescFactory4 can declare bus types, so others
        /// are skipped; the first match in dictionary order is returned through an as-cast to
        /// IFdtCreateDevDescFactory3.
        /// </summary>
        private static IFdtCreateDevDescFactory3 GetDevdescFactoryFromOEM(int nBusType)
        {
            if (s_devDescFactories == null)
                return null;
            foreach (IFdtCreateDevDescFactory f in s_devDescFactories.Values)
            {
                if (f is IFdtCreateDevDescFactory4)
                {
                    if (((IFdtCreateDevDescFactory4)f).SupportedBusTypes.Contains(nBusType))
                        return f as IFdtCreateDevDescFactory3;
                }
            }
            return null;
        }

		/// <summary>
		/// Fixed bus types map to their FDT bus category constants; other types take the bus
		/// category of the matching OEM factory, or Guid.Empty when there is none.
		/// </summary>
		internal static Guid GetFdtUUIDFromBusType(int nBusType)
		{
            switch (nBusType)
            {
                case 17://CAN
                case 18://CANOpenSlav
                case 19://CANMaster 
                    return FdtConstants.FDTUUID_CANOPEN;
                case 32://ProfiBus
                case 33://ProfiMaster
                    return FdtConstants.FDTUUID_DPV0;
                default:
                    IFdtCreateDevDescFactory3 factory = GetDevdescFactoryFromOEM(nBusType);
                    if (factory != null)
                        return factory.GetBusCategory;
                    return Guid.Empty;
            }

		}
        /// <summary>
        /// Looks up by bus category first, so a fixed bus type resolves to whichever registered
        /// factory reports that category, and falls back to the OEM bus-type search when the
        /// category lookup finds nothing.
        /// </summary>
        internal static IFdtCreateDevDescFactory3 GetDevdescFactoryByBusType(int nBusType)
        {
            IFdtCreateDevDescFactory3 devDescFactory = GetDevdescFactoryByUUID(GetFdtUUIDFromBusType(nBusType));
            if (devDescFactory == null)
                devDescFactory = GetDevdescFactoryFromOEM(nBusType);
            return devDescFactory;
        }

        /// <summary>
        /// An empty category or a missing dictionary gives null; otherwise the first non-null
        /// factory in dictionary order whose GetBusCategory equals the GUID is returned.
        /// </summary>
        private static IFdtCreateDevDescFactory3 GetDevdescFactoryByUUID(Guid FdtUUID)
        {
            if (FdtUUID != Guid.Empty)
            {
                if (s_devDescFactories != null)
                {

                    foreach (IFdtCreateDevDescFactory devDescFactory in s_devDescFactories.Values)
                    {
                        if (devDescFactory != null)
                        {
                            if (devDescFactory.GetBusCategory == FdtUUID)
                            {
                                return devDescFactory as IFdtCreateDevDescFactory3;
                            }
                        }
                    }
                }

            }

            return null;
        }

		/// <summary>
		/// Maps the FDT 2 category onto the legacy lower-case type string; every category other
		/// than Communication and Gateway becomes "device".
		/// </summary>
		internal static string ConvertNewDtmTypeToOldType(Fdt.Dtm.DtmCategory category)
		{
			switch(category)
			{
				case Fdt.Dtm.DtmCategory.Communication:
					return "communication";
				case Fdt.Dtm.DtmCategory.Gateway:
					return "gateway";
				default:
					return "device";
			}
		}
		/// <summary>
		/// Inverse of ConvertNewDtmTypeToOldType; the match is case-sensitive, so any unknown or
		/// differently cased string, and null, maps to Device.
		/// </summary>
		internal static Fdt.Dtm.DtmCategory ConvertOldDtmTypeToNewType(string stType)
		{
			switch(stType)
			{
				case "communication":
					return Fdt.Dtm.DtmCategory.Communication;
				case "gateway":
					return Fdt.Dtm.DtmCategory.Gateway;
				default:
					return Fdt.Dtm.DtmCategory.Device;
			}
		}
		/// <summary>
		/// One-to-one mapping between the two enums; any legacy value without a case falls back to
		/// Configuration.
		/// </summary>
		internal static Fdt.ApplicationId ConvertOldApptoNewAppId(DTMFunctionBaseElement.ApplicationIDEnum oldID)
		{
			switch(oldID)
			{
				case DTMFunctionBaseElement.ApplicationIDEnum.AdjustSetValue:
					return Fdt.ApplicationId.AdjustSetValue;
				case DTMFunctionBaseElement.ApplicationIDEnum.AssetManagement:
					return Fdt.ApplicationId.AssetManagement;
				case DTMFunctionBaseElement.ApplicationIDEnum.AuditTrail:
					return Fdt.ApplicationId.AuditTrail;
				case DTMFunctionBaseElement.ApplicationIDEnum.Calibration:
					return Fdt.ApplicationId.Calibration;
				case DTMFunctionBaseElement.ApplicationIDEnum.Configuration:
					return Fdt.ApplicationId.Configuration;
				case DTMFunctionBaseElement.ApplicationIDEnum.Diagnosis:
					return Fdt.ApplicationId.Diagnosis;
				case DTMFunctionBaseElement.ApplicationIDEnum.Force:
					return Fdt.ApplicationId.Force;
				case DTMFunctionBaseElement.ApplicationIDEnum.Identify:
					return Fdt.ApplicationId.Identify;
				case DTMFunctionBaseElement.ApplicationIDEnum.MainOperation:
					return Fdt.ApplicationId.MainOperation;
				case DTMFunctionBaseElement.ApplicationIDEnum.NetworkManagement:
					return Fdt.ApplicationId.NetworkManagement;
				case DTMFunctionBaseElement.ApplicationIDEnum.Observe:
					return Fdt.ApplicationId.Observe;
				case DTMFunctionBaseElement.ApplicationIDEnum.OfflineCompare:
					return Fdt.ApplicationId.OfflineCompare;
				case DTMFunctionBaseElement.ApplicationIDEnum.OfflineParameterize:
					return Fdt.ApplicationId.OfflineParameterize;
				case DTMFunctionBaseElement.ApplicationIDEnum.OnlineCompare:
					return Fdt.ApplicationId.OnlineCompare;
				case DTMFunctionBaseElement.ApplicationIDEnum.OnlineParameterize:
					return Fdt.ApplicationId.OnlineParameterize;
				default:
					return Fdt.ApplicationId.Configuration;
			}
		}
		/// <summary>
		/// The name is chosen by priority: a set ApplicationId wins over Label, which wins over
		/// Descriptor, and a null function or one with none of these keeps "DTM Function".
		/// </summary>
		internal static string GetNameForFdtFunction(Fdt.Dtm.Functions.ExecutableFunction function)
		{
			string stCommandName = "DTM Function";
			if(function!=null)
			{
				if(function.ApplicationId.HasValue)
					stCommandName = GetNameForFdtApplicationID(function.ApplicationId.Value);
				else if(!String.IsNullOrEmpty(function.Label))
					stCommandName = function.Label;
				else if(!String.IsNullOrEmpty(function.Descriptor))
					stCommandName = function.Descriptor;
			}
			return stCommandName;
		}

		/// <summary>
		/// Known application IDs get the localized standard command name; any other value keeps the
		/// text from ToString, which is computed before the null check.
		/// </summary>
		internal static string GetNameForFdtApplicationID(Fdt.ApplicationId? fdtApplicationID)
		{
			string stName = fdtApplicationID.ToString();

			if(fdtApplicationID != null)
			{
				switch(fdtApplicationID)
				{
					case Fdt.ApplicationId.AdjustSetValue:
						stName = Strings.StandardCommandAdjustSetValue;
						break;
					case Fdt.ApplicationId.AssetManagement:
						stName = Strings.StandardCommandAssetManagement;
						break;
					case Fdt.ApplicationId.AuditTrail:
						stName = Strings.StandardCommandAuditTrail;
						break;
					case Fdt.ApplicationId.Calibration:
						stName = Strings.StandardCommandCalibration;
						break;
					case Fdt.ApplicationId.Configuration:
						stName = Strings.StandardCommandConfiguration;
						break;
					case Fdt.ApplicationId.Diagnosis:
						stName = Strings.StandardCommandDiagnosis;
						break;
					case Fdt.ApplicationId.Force:
						stName = Strings.StandardCommandForce;
						break;
					case Fdt.ApplicationId.Identify:
						stName = Strings.StandardCommandIdentify;
						break;
					case Fdt.ApplicationId.MainOperation:
						stName = Strings.StandardCommandMainOperation;
						break;
					case Fdt.ApplicationId.NetworkManagement:
						stName = Strings.StandardCommandNetworkManagement;
						break;
					case Fdt.ApplicationId.Observe:
						stName = Strings.StandardCommandObserve;
						break;
					case Fdt.ApplicationId.OfflineCompare:
						stName = Strings.StandardCommandOfflineCompare;
						break;
					case Fdt.ApplicationId.OfflineParameterize:
						stName = Strings.StandardCommandOfflineParameterize;
						break;
					case Fdt.ApplicationId.OnlineCompare:
						stName = Strings.StandardCommandOnlineCompare;
						break;
					case Fdt.ApplicationId.OnlineParameterize:
						stName = Strings.StandardCommandOnlineParameterize;
						break;
					default:
						break;
				}
			}
			return stName;
		}

        internal static string GetNameForDtmApplicationID(string stApplicationID)
		{
			// The string is parsed into the legacy enum first, so the result follows whatever
			// StringToApplicationID returns for unknown text.
			return GetNameForDtmApplicationID(DTMFunctionBaseElement.StringToApplicationID(stApplicationID));
		}
		/// <summary>
		/// Same localized names as GetNameForFdtApplicationID, but for the legacy enum; values
		/// without a case return their enum name, so "None" is always overwritten.
		/// </summary>
		internal static string GetNameForDtmApplicationID(DTMFunctionBaseElement.ApplicationIDEnum ApplicationID)
		{
			string stName = "None";
			switch(ApplicationID)
			{
				case DTMFunctionBaseElement.ApplicationIDEnum.AdjustSetValue:
					stName = Strings.StandardCommandAdjustSetValue;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.AssetManagement:
					stName = Strings.StandardCommandAssetManagement;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.AuditTrail:
					stName = Strings.StandardCommandAuditTrail;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.Calibration:
					stName = Strings.StandardCommandCalibration;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.Configuration:
					stName = Strings.StandardCommandConfiguration;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.Diagnosis:
					stName = Strings.StandardCommandDiagnosis;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.Force:
					stName = Strings.StandardCommandForce;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.Identify:
					stName = Strings.StandardCommandIdentify;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.MainOperation:
					stName = Strings.StandardCommandMainOperation;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.NetworkManagement:
					stName = Strings.StandardCommandNetworkManagement;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.Observe:
					stName = Strings.StandardCommandObserve;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.OfflineCompare:
					stName = Strings.StandardCommandOfflineCompare;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.OfflineParameterize:
					stName = Strings.StandardCommandOfflineParameterize;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.OnlineCompare:
					stName = Strings.StandardCommandOnlineCompare;
					break;
				case DTMFunctionBaseElement.ApplicationIDEnum.OnlineParameterize:
					stName = Strings.StandardCommandOnlineParameterize;
					break;
				default:
					stName = ApplicationID.ToString();
					break;
			}
			return stName;
		}

		/// <summary>
		/// Messages are dropped when there is no frame or when the filter hides them; from a worker
		/// thread the call is re-dispatched synchronously through Invoke onto the frame form's
		/// thread, where it runs the same checks again before storing the message.
		/// </summary>
		internal static void LogFdtMessage(LogEventTypeEnum eventType, string eventSource, string message, string parameters)
		{
			if(APEnvironment.Engine.Frame == null)
				return;

			if(HideScaryMessageFromEndUser(eventType, message))
				return;

			// AddMessage is only reached on the UI thread, because off-thread calls take the
			// Invoke branch and re-enter this method there.
			if (APEnvironment.FrameForm.InvokeRequired)
				APEnvironment.FrameForm.Invoke(new LogEventDelegate1(LogFdtMessage), new object[] { eventType, eventSource, message, parameters });
			else
				APEnvironment.MessageStorage.AddMessage(FDTMessageCategory.Singleton, new FDTMessage(eventType, eventSource, message, parameters));
		}

		private delegate void LogEventDelegate1(LogEventTypeEnum eventType, string eventSource, string message, string parameters);

		/// <summary>
		/// Same flow as the four-argument overload, but the stored FDTMessage gets null parameters.
		/// </summary>
		internal static void LogFdtMessage(LogEventTypeEnum eventType, string eventSource, string message)
		{
			if(APEnvironment.Engine.Frame == null)
				return;

			if(HideScaryMessageFromEndUser(eventType, message))
				return;

			if (APEnvironment.FrameForm.InvokeRequired)
				APEnvironment.FrameForm.Invoke(new LogEventDelegate2(LogFdtMessage), new object[] { eventType, eventSource, message });
			else	
				APEnvironment.MessageStorage.AddMessage(FDTMessageCategory.Singleton, new FDTMessage(eventType, eventSource, message, null));

		}

		private delegate void LogEventDelegate2(LogEventTypeEnum eventType, string eventSource, string message);

		/// <summary>
		/// Returns true when the message is to be hidden and writes it to the debug output instead.
		/// With neither verbose mode nor temporary logging everything is hidden. With temporary
		/// logging alone only error events pass, unless they match the list below. In verbose mode
		/// every event type passes except those on the list.
		/// </summary>
		private static bool HideScaryMessageFromEndUser(LogEventTypeEnum eventType, string stMessage)
		{
			if(FdtOptionHelper.VerboseMode || _bLogErrorsTemporarily)
			{
				// This branch runs only for temporary logging without verbose mode, so warnings
				// and info are hidden while errors fall through to the list check.
				if(_bLogErrorsTemporarily && eventType != LogEventTypeEnum.ErrorEvent && !FdtOptionHelper.VerboseMode)
				{
					System.Diagnostics.Debug.WriteLine(stMessage);
					return true;
				}
				
				/// Hide specific FDT error messages which are actually not that uncommon
				else if(stMessage.Contains("channel with this ID already exists")
					|| stMessage.Contains("Can't access channel")
					|| stMessage.Contains("##OEMFDTContainer")
					|| stMessage.Contains("DTM shutdown was forced")
					|| stMessage.Contains("COM Object that has been separated")
					|| stMessage.Contains("Timeout occurred when closing DTM user")
					|| stMessage.Contains("DTM user interface close failed")
					|| stMessage.Contains("Force DTM shutdown")
					|| stMessage.Contains("IDtmOnlineParameter.UploadRequest call failed")
					|| stMessage.Contains("IDtmOnlineParameter.DownloadRequest call failed")
                    || stMessage.Equals("Error during parameter upload")
                    || stMessage.Equals("Error during parameter download"))
                 {
					System.Diagnostics.Debug.WriteLine(stMessage);
					return true;
                }
            }
            else
            {
                // With neither verbose mode nor temporary logging on, every message goes only to
                // the debug output.
                System.Diagnostics.Debug.WriteLine(stMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Toggles the temporary logging state read by HideScaryMessageFromEndUser; it has no
        /// effect while verbose mode is already on.
        /// </summary>
        internal static bool EnableLoggingOfErrorsTemporarily
        {
            get { return _bLogErrorsTemporarily; }
            set { _bLogErrorsTemporarily = value; }
        }

		/// <summary>
		/// Builds the user information handed to DTMs: engineering phase, administrator role, the
		/// given user name or the localized administrator name, and a culture derived from the UI
		/// culture.
		/// </summary>
		internal static UserInformation CreateDefaultUserInfo(string stUserName = null)
		{
			CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
                    
            // If 'always use the same startup culture as OS' is active,
            // then the current UI culture might be different from OSCulture!
            if (!ComponentManager.Singleton.SameStartupCultureAsOS && !currentCulture.Equals(ComponentManager.Singleton.SpecificStartupCulture))
            {
                // With a fixed startup culture configured, that culture replaces the thread UI
                // culture whenever the two differ.
                currentCulture = ComponentManager.Singleton.SpecificStartupCulture;
            }

			/// The CDS Current Culture is the English UI, independent from the OS language, though a DTM
			/// might not support all CultureInfos which makes it necessary to convert DE_CH and UK_GB to
			/// DE_DE and EN_US

			switch(currentCulture.LCID)
			{
				case 7: /// In German Localization return German as Default, even if the UI is Swiss :-)
					currentCulture = new CultureInfo("de-DE");
					break;
				case 9: /// In Default English Localization set this to US English
					currentCulture = new CultureInfo("en-US");
					break;
				case 12: /// In French Localization set this to FR_FR
					currentCulture = new CultureInfo("fr-FR");
					break;
				default: /// anything else will go to the engineering culture which is English
					break;
			}
			
			UserInformation uInfo = new UserInformation();
			uInfo.OperationPhase = OperationPhaseEnum.Engineering;
			uInfo.UserRole = UserRoleEnum.Administrator;
			uInfo.Culture = currentCulture;
			if(stUserName!=null && stUserName!=String.Empty)
				uInfo.UserName = stUserName;
			else
				uInfo.UserName = Strings.UserRoleAdministrator;
			return uInfo;
		}

		/// <summary>
		/// Adds single quotes unless the text already starts with one, e.g. abc gives 'abc' and
		/// 'abc' stays as is.
		/// </summary>
		internal static string WrapInHighCommas(string stInput)
		{
			if(stInput.StartsWith("'"))
				return stInput;
			else
				return "'"+stInput+"'";
		}
		
		/// <summary>
		/// Removes the first and last character when the text starts with a quote, e.g. 'abc' gives
		/// abc; text without a leading quote is returned unchanged.
		/// </summary>
		internal static string StripHighCommas(string stInput)
		{
			if(stInput.StartsWith("'"))
				return stInput.Substring(1,stInput.Length-2);
			else
				return stInput;
		}

		/// <summary>Removes the actual Topology file from the auxiliary storage. It is created on Download and if
		/// the actual topology differs from the project topology. </summary>
		/// <param name="stDTMID">String representation of the Guid of the DTM.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="stProjectID">String representation of the Guid of the project.</param>
		internal static void RemoveAuxiliaryTopologyRecord(string stDTMID, int nProjectHandle, string stProjectID )
		{
			// The entry name is the record prefix followed by project ID, a dot and the DTM ID;
			// the entry is only written, with null content, when it already exists.
			string stAuxiliaryFileName = FdtConstants.IDSTR_TOPOLOGYRECORD+stProjectID+'.'+stDTMID;
			if(APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(nProjectHandle, stAuxiliaryFileName))
				APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(nProjectHandle, stAuxiliaryFileName, null);
		}

		/// <summary>Removes the project topology property from the project. It is important to rmeove it, if a 
		/// CommDTM w/ new school topology capability has been converted to an Old school CommDTM.</summary>
		/// <param name="topLevelObjectGuid"></param>
		/// <param name="nProjectHandle"></param>
		internal static void RemoveProjectTopologyProperty(Guid topLevelObjectGuid, int nProjectHandle)
		{
			try
			{
				// GetObjectToModify returns the writable object; the property change only takes
				// effect once SetObject stores it below.
				IMetaObject projectMetaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, topLevelObjectGuid);
				projectMetaObj.RemoveProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY_2);

				IEditor editor = null;
				// An editor open on the same object is passed to SetObject so the store is tied to
				// that editor; with none open, null is passed.
				foreach(IEditor currentEditor in APEnvironment.Engine.EditorManager.GetEditors())
				{
					if( currentEditor.ObjectGuid == projectMetaObj.ObjectGuid )
					{
						editor = currentEditor;
						break;
					}
				}

				APEnvironment.ObjectMgr.SetObject(projectMetaObj, true, editor);
			}
			catch(Exception e)
			{
				// Failures are reported through the message service rather than rethrown, so
				// callers continue without knowing whether the property was removed.
				APEnvironment.MessageService.Error("Failed to remove Project Topology Property: " + e.Message, "Error_FailedToRemoveProjectTopology");
			}
		}

		/// <summary>Removes a Project Topology Record.</summary>
		/// <param name="stDTMID">The directly connected node identification.</param>
		/// <param name="stObjectGuid">The directly connected node Guid.</param>
		/// <param name="stProjectID">The ProjectID</param>
		/// <param name="nProjectHandle">Projec Handle for locking, accessing Project Information, etc.</param>
		internal static bool RemoveProjectTopologyRecord(string stDTMID, string stObjectGuid, string stProjectID, int nProjectHandle)
		{
			try
			{
				// Records are keyed as projectID.objectGuid.DTMID in the topology dictionary of
				// the project object.
				string stIdentifier = stProjectID+'.'+stObjectGuid+'.'+stDTMID;
				// The read-only stub is checked first, so GetObjectToModify is only called when
				// the record actually exists; new Guid throws on a malformed project ID, which the
				// catch turns into false.
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, new Guid(stProjectID));
				FdtProjectTopologyProperty2 ptProp = mo.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY_2) as FdtProjectTopologyProperty2;
                if (ptProp != null && ptProp.ProjectTopologyDictionary.ContainsKey(stIdentifier))
                {
                    IMetaObject projectMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, new Guid(stProjectID));

                    ptProp.ProjectTopologyDictionary.Remove(stIdentifier);
                    // The edited property is attached to the writable object by removing the old
                    // property and adding the changed instance, then SetObject stores the object.
                    projectMetaObject.RemoveProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY_2);
                    projectMetaObject.AddProperty(ptProp);

                    IEditor editor = null;
                    foreach (IEditor currentEditor in APEnvironment.Engine.EditorManager.GetEditors())
                        if (currentEditor.ObjectGuid == projectMetaObject.ObjectGuid)
                        {
                            editor = currentEditor;
                            break;
                        }

                    APEnvironment.ObjectMgr.SetObject(projectMetaObject, true, editor);
                    return true;
                }
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error("Failed to remove Project Topology Record: " + e.Message, "Error_FailedToRemoveProjectTopologyRecord");
                return false;
            }
            // Reached when no matching record exists, so true means "no such record remains", and
            // false is returned only when an exception occurred.
            return true;
        }


        		/// <summary>
		/// This function returns the path of a temporary Directory in which the FDT DTM can place
		/// its temporary files.
		/// </summary>
		/// <returns>The Directory Path as a String.</returns>
		internal static string GetTempDirectory()
		{
			// Prefers %TEMP%\<product path component>\FdtTemporaryFiles, creating it when needed;
			// if any step throws, it falls back to a Temp folder under the FDT directory.
			string tempPath = null;
			try
			{
				tempPath = Path.GetTempPath();
				tempPath = Path.Combine(tempPath, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
				tempPath = Path.Combine(tempPath, "FdtTemporaryFiles"); // non-localizable
                        
				if (!Directory.Exists(tempPath))
				{
					Directory.CreateDirectory(tempPath);
				}
				return tempPath;
			}
			catch
			{
			}

			// in case of an error, use the FDT directory
			tempPath = FdtSystemInstance.FdtDirectory + "\\Temp";

			// try to create the Temp directory if it doesn't exist
			if (!Directory.Exists(tempPath))
			{
				try
				{
					Directory.CreateDirectory(tempPath);
				}
				catch
				{}
			}
			// The fallback path is returned even when its creation failed, so callers may receive
			// a folder that does not exist.
			return tempPath;
		}

		/// <summary>Retrieves the local directory used for storing bulk data. If it is not yet existing it will be created.</summary>
		/// <remarks>
		/// Under NT and XP the default will be "%common app data%\...", while Win98 and Me will use "Profiles\All Users\Application Data". The actual OEM or
		/// ElreVia product may, however, override these paths as part of its setup.
		/// The application path component (i.e. "ElreVia for Automation PBU") is retrieved from the Engine.OEMCustomization object.
		/// </remarks>
		/// <returns>The name of the Application Data Directory.</returns>
		internal static string GetBulkDataDirectory()
		{
			try
			{
				string directory = null;
				// An OEM-configured BulkDataDirectory takes precedence and is created if missing;
				// otherwise the folder is CommonApplicationData\<product path
				// component>\FDT\BulkData.
				directory = APEnvironment.Engine.OEMCustomization.GetStringValue("FDT", "BulkDataDirectory");
				if (directory != null)
				{
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
					return directory;
				}
				directory = System.Environment.GetFolderPath( System.Environment.SpecialFolder.CommonApplicationData );
				if(directory != null)
				{
					string productPathComponent = APEnvironment.Engine.OEMCustomization.ProductPathComponent;
					directory = Path.Combine(directory, productPathComponent, "FDT", "BulkData");
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
					return directory;
				}
			}
			catch
			{}

			// Reached only when neither path could be determined or created; the error is logged
			// and an empty string is returned, so callers must handle an empty path.
			FdtHelper.LogFdtMessage(LogEventTypeEnum.ErrorEvent, typeof( FdtIntegration ).ToString(), Strings.ErrorFindingFdtDirectory);
			return string.Empty;
		}

		/// <summary>
		/// Returns the localized state name; any state without its own case is shown as Destroyed.
		/// </summary>
		internal static string GetNameForDtmState(DTMStateEnum dtmState)
		{
			switch(dtmState)
			{
				case DTMStateEnum.Busy:
					return Strings.StateBusy;
				case DTMStateEnum.CommunicationSet:
					return Strings.StateCommunicationSet;
				case DTMStateEnum.Destroyed:
					return Strings.StateDestroyed;
				case DTMStateEnum.GoingOffline:
					return Strings.StateGoingOffline;
				case DTMStateEnum.GoingOnline:
					return Strings.StateGoingOnline;
				case DTMStateEnum.Online:
					return Strings.StateOnline;
				case DTMStateEnum.Running:
					return Strings.StateRunning;
				default:
					return Strings.StateDestroyed;
			}

		}


		/// <summary>
		/// Maps the legacy state enum onto DtmState; like the name lookup, any state without its
		/// own case maps to Destroyed.
		/// </summary>
		internal static DtmState GetEnumNameForDtmState(DTMStateEnum dtmState)
		{
			switch(dtmState)
			{
				case DTMStateEnum.Busy:
					return DtmState.Busy;
				case DTMStateEnum.CommunicationSet:
					return DtmState.CommunicationSet;
				case DTMStateEnum.Destroyed:
					return DtmState.Destroyed;
				case DTMStateEnum.GoingOffline:
					return DtmState.GoingOffline;
				case DTMStateEnum.GoingOnline:
					return DtmState.GoingOnline;
				case DTMStateEnum.Online:
					return DtmState.Online;
				case DTMStateEnum.Running:
					return DtmState.Running;
				default:
					return DtmState.Destroyed;
			}

		}

		/// <summary>
		/// Checks whether a string is a unique name, that can be used for an object
		/// name.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="stIdentifier"></param>
		/// <returns></returns>
		internal static bool CheckUniqueName(int nProjectHandle, string stIdentifier)
		{
			// Accepts a name only if it is non-empty, no device object in the project already uses
			// it, and the scanner reads it as an identifier; same-named objects that are not
			// device objects do not block it.
			if (stIdentifier == "")
				return false;

			foreach (Guid g in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier))
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);

				//*** If the object with the same name is an DeviceObject and no Module is
				//    it return false, otherwise ignore it.
				if (typeof(IDeviceObject).IsAssignableFrom(mo.ObjectType))
					return false;
			}

			/// Check for keywords.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(
				stIdentifier,
				false, false, false, false);
			IToken firstToken;
			scanner.GetNext(out firstToken);
			// The scanner rejects names that start with a keyword or anything other than an
			// identifier token, e.g. a name starting with a digit.
			if (firstToken.Type != TokenType.Ident)
				return false;
			return true;
		}


		/// <summary>
		/// Creates a unique name by appending "_" and a number
		/// in ascending order until the name is unique.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="stBaseName"></param>
		/// <returns></returns>
		internal static string CreateUniqueName(int nProjectHandle, string stBaseName)
		{
			int nCounter = 1;
			string stName = stBaseName;
			while (!CheckUniqueName(nProjectHandle, stName))
			{
				if (stBaseName.EndsWith("_"))
					stName = stBaseName + nCounter.ToString();
				else
					stName = stBaseName + "_" + nCounter.ToString();
				nCounter++;
			}
			return stName;
		}

        #endregion
	}	// class FdtHelper
}
