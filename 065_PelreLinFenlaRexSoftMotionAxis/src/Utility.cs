using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis {
	/// <summary>
	/// Static helpers that read and edit a drive device's startup SDO parameters, look up
	/// connectors and convert values and speed units.
	/// </summary>
	public static class Utility {

		/// <summary>
		/// Key passed to the config handler factory; the result is cast to IAddSDOHandler, so the
		/// key must resolve to that handler type.
		/// </summary>
		private const string OPERATION_TYPE = "AddSDO";

		/// <summary>
		/// Adds the parameter.
		/// </summary>
		/// <param name="driveDevObjProvider">The drive dev obj provider.</param>
		/// <param name="name">The name.</param>
		/// <param name="structType">Type of the struct.</param>
		/// <param name="sectionName">Name of the section.</param>
		/// <param name="onlineAccess">The online access.</param>
		/// <param name="offlineAccess">The offline access.</param>
		/// <returns>paramId</returns>
		public static long AddParameter(IDeviceObjectProvider driveDevObjProvider, string name, string structType, string sectionName, AccessRight onlineAccess, AccessRight offlineAccess) {
			// 0 doubles as the failure result; callers cannot tell a null provider from an
			// exception below.
			if (driveDevObjProvider == null) {
				return 0;
			}

			// Any failure in getting the device, connector or handler, or in adding the parameter,
			// is swallowed and reported as id 0.
			try {
				var deviceObj = driveDevObjProvider.GetDeviceObjectToModify(null);
				var connector = GetConnector(deviceObj, Constants.DRIVE_CONNECTOR_ID);
				var handler = APEnvironment.ConfigHandlerFactory.GetDeviceConfigHandler(OPERATION_TYPE) as IAddSDOHandler;
				var param = handler.AddParameter(connector, name, string.Empty, onlineAccess, offlineAccess, ChannelType.None, structType, sectionName);
				return param.Id;
			} catch (Exception) {
			}

			return 0;
		}

		/// <summary>
		/// Creates the SDO.
		/// </summary>
		/// <param name="driveDevObjProvider">The drive dev obj provider.</param>
		/// <param name="paramId">The parameter id.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub index.</param>
		/// <param name="val">The value.</param>
		/// <param name="size">The size.</param>
		/// <param name="abortIfError">if set to <c>true</c> error.</param>
		/// <param name="jumpToLine">if set to <c>true</c> [jump to line].</param>
		/// <param name="line">The line.</param>
		/// <param name="transition">Transaction Mode.</param>
		/// <param name="completeAccess">if set to <c>true</c> [complete access].</param>
		/// <returns>
		/// SDOParamConfig
		/// </returns>
		public static SDOParamConfig CreateSDO(IDeviceObjectProvider driveDevObjProvider, long paramId, ushort index, byte subIndex, uint val, ushort size,
			bool abortIfError = false, bool jumpToLine = false, ushort line = 0, TransEnum transition = TransEnum.PS, bool completeAccess = false) {
			// The true flag is passed only when building a new entry; the loaders pass false when
			// wrapping an existing parameter.
			var sdoParam = new SDOParamConfig(driveDevObjProvider, null, paramId, true) {
				Index = index,
				SubIndex = subIndex,
				SDOValue = val,
				Size = size,
				AbortIfError = abortIfError,
				JumpToLine = jumpToLine,
				Line = line,
				Transition = transition,
				CompleteAccess = completeAccess,
			};

			return sdoParam;
		}

		/// <summary>
		/// Loads from SDO.
		/// </summary>
		/// <param name="sdoIdentifierArray">The SDO identifier array.</param>
		/// <param name="sdoParamConfigArray">The SDO parameter configuration array.</param>
		/// <param name="sdoValueArray">The SDO value array.</param>
		/// <param name="driveDevObjProvider">The drive dev obj provider.</param>
		/// <exception cref="System.ArgumentNullException">sdoIdentifierArray
		/// or
		/// sdoParamConfigArray
		/// or
		/// sdoValueArray
		/// or
		/// driveDevObjProvider</exception>
		public static void LoadFromSDO(SDOIdentifier[] sdoIdentifierArray, SDOParamConfig[] sdoParamConfigArray, uint?[] sdoValueArray, IDeviceObjectProvider driveDevObjProvider, int connectorId) {
			// All four arguments are checked before anything is cleared, so a bad call leaves the
			// output arrays untouched.
			if (sdoIdentifierArray == null) {
				throw new ArgumentNullException(nameof(sdoIdentifierArray));
			}

			if (sdoParamConfigArray == null) {
				throw new ArgumentNullException(nameof(sdoParamConfigArray));
			}

			if (sdoValueArray == null) {
				throw new ArgumentNullException(nameof(sdoValueArray));
			}

			if (driveDevObjProvider == null) {
				throw new ArgumentNullException(nameof(driveDevObjProvider));
			}

			// Both output arrays are indexed by the identifier array and must be at least as long;
			// slots with no matching parameter stay null.
			for (var i = 0; i < sdoIdentifierArray.Length; i++) {
				sdoParamConfigArray[i] = null;
				sdoValueArray[i] = null;
			}

			var conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			var deviceObj = driveDevObjProvider.GetDeviceObjectToRead(null, true);
			// Only the first connector with the requested id is used: a match without SDO_START_ID
			// ends the loop, as does a later one after loading.
			foreach (IConnector connector in deviceObj.Connectors) {
				if (!connector.ConnectorId.Equals(connectorId)) {
					continue;
				}

				if (!connector.HostParameterSet.Contains(Constants.SDO_START_ID)) {
					break;
				}

				LoadFromSDO(sdoIdentifierArray, sdoParamConfigArray, sdoValueArray, driveDevObjProvider, conv, connector);
			}
		}

		/// <summary>
		/// Cost is identifiers times parameters, and every index and sub-index is parsed again for
		/// each identifier.
		/// </summary>
		private static void LoadFromSDO(SDOIdentifier[] sdoIdentifierArray, SDOParamConfig[] sdoParamConfigArray, uint?[] sdoValueArray, IDeviceObjectProvider driveDevObjProvider, IConverterFromIEC converterFromIEC, IConnector connector) {
			var list = BuildUpSDOParamList(connector);
			for (var j = 0; j < sdoIdentifierArray.Length; j++) {
				foreach (var parameter in list) {
					var indexElement = parameter.SubElements["Index"];
					var subIndexElement = parameter.SubElements["Subindex"];

					if (indexElement == null || subIndexElement == null) {
						continue;
					}

					object obj;
					TypeClass typeClass;
					// IEC literals are turned into integers first, so parsing the text of obj
					// works for values in any IEC radix form.
					converterFromIEC.GetInteger(indexElement.Value, out obj, out typeClass);
					var index = obj.ToString();
					converterFromIEC.GetInteger(subIndexElement.Value, out obj, out typeClass);
					var subIndex = obj.ToString();
					// An index outside 0..65535 or a sub-index outside 0..255 throws
					// OverflowException here, which this method does not catch.
					if (!ushort.Parse(index, CultureInfo.InvariantCulture).Equals(sdoIdentifierArray[j].Index)) {
						continue;
					}

					if (!byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(sdoIdentifierArray[j].SubIndex)) {
						continue;
					}

					// If several parameters share an index and sub-index, the last one in set
					// order wins.
					sdoParamConfigArray[j] = new SDOParamConfig(driveDevObjProvider, null, parameter.Id, false);
					sdoValueArray[j] = sdoParamConfigArray[j]?.SDOValue;
				}
			}
		}

		/// <summary>
		/// Updates the SDO.
		/// </summary>
		/// <param name="sdoIdentifierArray">The SDO identifier array.</param>
		/// <param name="sdoParamConfigArray">The SDO parameter configuration array.</param>
		/// <param name="sdoValueArray">The SDO value array.</param>
		/// <param name="driveDevObjProvider">The drive dev obj provider.</param>
		/// <exception cref="System.ArgumentNullException">sdoIdentifierArray
		/// or
		/// sdoParamConfigArray
		/// or
		/// sdoValueArray
		/// or
		/// driveDevObjProvider
		/// </exception>
		public static void UpdateSDO(SDOIdentifier[] sdoIdentifierArray, SDOParamConfig[] sdoParamConfigArray, uint?[] sdoValueArray, IDeviceObjectProvider driveDevObjProvider, int connectorId) {
			if (sdoIdentifierArray == null) {
				throw new ArgumentNullException(nameof(sdoIdentifierArray));
			}

			if (sdoParamConfigArray == null) {
				throw new ArgumentNullException(nameof(sdoParamConfigArray));
			}

			if (sdoValueArray == null) {
				throw new ArgumentNullException(nameof(sdoValueArray));
			}

			if (driveDevObjProvider == null) {
				throw new ArgumentNullException(nameof(driveDevObjProvider));
			}

			// A missing connector returns quietly, leaving the arrays as they were.
			var deviceObj = driveDevObjProvider.GetDeviceObjectToModify(null);
			var connector = GetConnector(deviceObj, connectorId);
			if (connector == null) {
				return;
			}

			var handler = APEnvironment.ConfigHandlerFactory.GetDeviceConfigHandler(OPERATION_TYPE) as IAddSDOHandler;
			// currentParamId is only counted up here and never read again; ids come from
			// AddParameter.
			var currentParamId = handler.GetAvailableSDOId(connector);

			var addedNewCount = 0;
			for (var i = 0; i < sdoIdentifierArray.Length; i++) {
				// update parameters
				if (sdoValueArray[i] == null) {
					continue;
				}

				if (sdoParamConfigArray[i] == null) {
					// add parameters
					var parameter = handler.AddParameter(connector, sdoIdentifierArray[i].SdoName, string.Empty, AccessRight.Read, AccessRight.ReadWrite,
						ChannelType.None, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME);
					// New entries always get the fixed defaults: no abort on error, no jump,
					// line 0, PS transition, no complete access.
					sdoParamConfigArray[i] = CreateSDO(driveDevObjProvider, parameter.Id, sdoIdentifierArray[i].Index, sdoIdentifierArray[i].SubIndex, sdoValueArray[i].Value,
						sdoIdentifierArray[i].Size, false, false, 0, TransEnum.PS, false);
					addedNewCount++;
					currentParamId++;
				} else {
					sdoParamConfigArray[i].SDOValue = sdoValueArray[i].Value;
				}
			}

			if (addedNewCount > 0) {
				// The SDO count parameter is only raised by the number added now, e.g. 3
				// existing plus 2 new stores "5"; a missing or non-numeric count throws to
				// the caller.
				var updateSDONumber = addedNewCount + int.Parse(connector.HostParameterSet.GetParameter(Constants.NUMBER_OF_SDO_ID).Value, CultureInfo.InvariantCulture);
				handler.AddSectionParameter(connector, Constants.NUMBER_OF_SDO_ID, Constants.PARAMETER_NAME_NUMBER_OF_SDO, Constants.PARAMETER_NAME_NUMBER_OF_SDO, AccessRight.None, AccessRight.ReadWrite,
								  ChannelType.None, "std:UINT", Constants.PARAMETER_SECTION_NAME).Value = updateSDONumber.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Clears the SDO.
		/// </summary>
		/// <param name="sdoIdentifierArray">The SDO identifier array.</param>
		/// <param name="driveDevObjProvider">The drive dev obj provider.</param>
		/// <exception cref="System.ArgumentNullException">sdoIdentifierArray
		/// or
		/// driveDevObjProvider</exception>
		public static void ClearSDOs(SDOIdentifier[] sdoIdentifierArray, IDeviceObjectProvider driveDevObjProvider, int connectorId) {
			// Matching parameter ids are collected through a read-only copy first, then removed
			// through a modifiable one.
			if (sdoIdentifierArray == null) {
				throw new ArgumentNullException(nameof(sdoIdentifierArray));
			}

			if (driveDevObjProvider == null) {
				throw new ArgumentNullException(nameof(driveDevObjProvider));
			}

			var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			var paramList = new List<long>();
			var deviceObj = driveDevObjProvider.GetDeviceObjectToRead(null, true);
			foreach (IConnector connector in deviceObj.Connectors) {
				if (!connector.ConnectorId.Equals(connectorId)) {
					continue;
				}

				if (!connector.HostParameterSet.Contains(Constants.SDO_START_ID)) {
					break;
				}

				GetSDOParamIds(sdoIdentifierArray, converter, paramList, connector);
			}

			RemoveSDOParameters(driveDevObjProvider, connectorId, paramList);
		}

		private static void RemoveSDOParameters(IDeviceObjectProvider driveDevObjProvider, int connectorId, ICollection<long> paramList) {
			// An empty list never fetches the device for modification.
			if (paramList.Count > 0) {
				var deviceObj = driveDevObjProvider.GetDeviceObjectToModify(null);
				var connector = GetConnector(deviceObj, connectorId);
				if (connector == null) {
					return;
				}

				// The first failed removal ends the loop; ids after it stay in the set.
				try {
					foreach (var paramId in paramList) {
						connector.HostParameterSet.RemoveParameter(paramId);
					}
				} catch (Exception) {
				}
			}
		}

		/// <summary>
		/// An id is added once per matching identifier, so duplicate identifiers produce duplicate
		/// ids in the list.
		/// </summary>
		private static void GetSDOParamIds(SDOIdentifier[] sdoIdentifierArray, IConverterFromIEC converterFromIEC, ICollection<long> paramList, IConnector connector) {
			var list = BuildUpSDOParamList(connector);
			foreach (var t in sdoIdentifierArray) {
				foreach (var parameter in list) {
					var indexElement = parameter.SubElements["Index"];
					var subIndexElement = parameter.SubElements["Subindex"];

					if (indexElement == null || subIndexElement == null) {
						continue;
					}

					object obj;
					TypeClass typeClass;
					converterFromIEC.GetInteger(indexElement.Value, out obj, out typeClass);
					var index = obj.ToString();
					converterFromIEC.GetInteger(subIndexElement.Value, out obj, out typeClass);
					var subIndex = obj.ToString();
					if (!ushort.Parse(index, CultureInfo.InvariantCulture).Equals(t.Index)) {
						continue;
					}

					if (!byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(t.SubIndex)) {
						continue;
					}

					paramList.Add(parameter.Id);
				}
			}
		}

		/// <summary>
		/// Converts the value (IEC-String)
		/// </summary>
		public static string ConvertFromIECValue(string value) {
			// Throws if value is not an integer literal the IEC converter accepts.
			APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(value, out var retVal, out TypeClass _);
			return retVal.ToString();
		}

		/// <summary>
		/// Gets ElreVia project's CultureInfo
		/// </summary>
		public static CultureInfo GetCultureInfo => ComponentManager.Singleton.EffectiveCulture;

		/// <summary>
		/// Gets the device object.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="deviceObjGuid">The device object unique identifier.</param>
		/// <param name="isModify">if set to <c>true</c> [is modify].</param>
		/// <returns>IDeviceObject</returns>
		public static IDeviceObject GetDeviceObject(int projectHandle, Guid deviceObjGuid, bool isModify) {
			// -1 stands for the current project.
			if (projectHandle == -1) {
				projectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
			}

			var node = ((IObjectManager8)APEnvironment.ObjectMgr).GetProjectStructure(projectHandle).FindNode(deviceObjGuid, true);
			if (node == null) {
				return null;
			}

			try {
				// An object that is already in use or has an unknown guid gives null instead of an
				// exception.
				return node.GetObject(isModify) as IDeviceObject;
			} catch (ObjectAlreadyInUseException) {
			} catch (InvalidObjectGuidException) {
			}

			return null;
		}

		/// <summary>
		/// Gets the connector.
		/// </summary>
		public static IConnector GetConnector(IDeviceObject devObj, int connectorId) {
			if (devObj == null) {
				return null;
			}

			foreach (IConnector connector in devObj.Connectors) {
				if (connector.ConnectorId.Equals(connectorId)) {
					return connector;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds up SDO param list.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <returns>IList{IParameter}</returns>
		/// <exception cref="System.ArgumentNullException">
		/// connector
		/// </exception>
		public static IList<IParameter21> BuildUpSDOParamList(IConnector connector) {
			if (connector == null) {
				throw new ArgumentNullException(nameof(connector));
			}

			var parameterList = new List<IParameter21>();
			foreach (var obj in connector.HostParameterSet) {
				// Only ids in the half-open range from SDO_START_ID up to SDO_EXTENDED_START_ID
				// count as SDO entries; extended entries are left out.
				if (obj is IParameter21 parameter && parameter.Id >= Constants.SDO_START_ID && parameter.Id < Constants.SDO_EXTENDED_START_ID) {
					parameterList.Add(parameter);
				}
			}

			return parameterList;
		}

		/// <summary>
		/// Determines whether torque detection is enable.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>
		///   <c>true</c> if enable; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsTorqueDetectiongEnable(int value) {
			// Only values that are defined ExHomingMode members between -4 and -1 inclusive count
			// as enabled.
			if (!Enum.IsDefined(typeof(ExHomingMode), value)) {
				return false;
			}

			var checkedValue = (ExHomingMode)value;
			return
				((int)checkedValue <= -1 &&
				(int)checkedValue >= -4);
		}

		/// <summary>
		/// Gets the SDO.
		/// </summary>
		/// <param name="sdoList">The SDO list.</param>
		/// <param name="sdoName">Name of the SDO.</param>
		/// <returns>SDOData</returns>
		public static SDOData GetSdo(IEnumerable<SDOData> sdoList, string sdoName) {
			// A null or empty list gives null; a name with no match also gives null through
			// FirstOrDefault.
			if (sdoList == null || !sdoList.Any()) {
				return null;
			}

			// Comparison is case-sensitive; a null SDOName in the list throws.
			return sdoList.Where(sdo => sdo.SDOName.Equals(sdoName, StringComparison.InvariantCulture)).FirstOrDefault();
		}

		/// <summary>
		/// Gets the drive connector.
		/// </summary>
		/// <param name="deviceObj">The device object.</param>
		/// <returns>IConnector</returns>
		public static IConnector GetDriveConnector(IDeviceObject deviceObj) {
			if (deviceObj == null) {
				return null;
			}

			foreach (IConnector connector in deviceObj.Connectors) {
				if (connector.ConnectorId.Equals(Constants.DRIVE_CONNECTOR_ID)) {
					return connector;
				}
			}

			return null;
		}

		/// <summary>
		/// Converts to pu u per second.
		/// </summary>
		/// <param name="strValue">The string value.</param>
		/// <param name="strScalingIncx">The string scaling incx.</param>
		/// <param name="strScalingUnits">The string scaling units.</param>
		/// <param name="strGearOutput1">The string gear output1.</param>
		/// <param name="strMotorTurns2">The string motor turns2.</param>
		/// <returns>uint</returns>
		public static uint ConvertToPUUPerSecond(string strValue, string strScalingIncx, string strScalingUnits, string strGearOutput1, string strMotorTurns2) {
			const uint PUU_PER_SECOND_DEFAULT_VALUE = 0;
			var puuPerSecond = PUU_PER_SECOND_DEFAULT_VALUE;
			try {
				// TryParse failures leave 0 in place; they go through the current culture, so
				// "1,5" and "1.5" read differently by locale.
				double.TryParse(strScalingUnits, out var inputScalingUnits);
				uint.TryParse(strScalingIncx, out var inputScalingIncx);
				int.TryParse(strGearOutput1, out var inputGearOutput1);
				int.TryParse(strMotorTurns2, out var inputMotorTurns2);
				if (uint.TryParse(strValue, out var motorSpeed)) {
					// Double division does not throw on zero: zero scaling units or zero gear
					// output gives infinity or NaN, and Convert.ToUInt32 then throws
					// OverflowException, not DivideByZero.
					var tmpDividend = inputScalingIncx / inputScalingUnits;
					var tmpDivisor = (double)inputGearOutput1 / inputMotorTurns2;
					// E.g. incx 10000, units 1, gear 1/1, speed 3 gives 10000 / 1 * 3 = 30000.
					puuPerSecond = Convert.ToUInt32(Math.Round(tmpDividend / tmpDivisor * motorSpeed, MidpointRounding.AwayFromZero));
				}
			} catch(DivideByZeroException) {
				throw new DivideByZeroException("ConvertToPUUPerSecondException");
			}
			return puuPerSecond;
		}

		/// <summary>
		/// Calculates the index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="deviceObject">The device object.</param>
		/// <returns>
		/// new index
		/// </returns>
		public static ushort CalculateIndex(ushort index, IObject deviceObject) {
			var devObj = deviceObject as IDeviceObject;
			// This device id is never offset by its position in the project.
			if (devObj != null && devObj.DeviceIdentification.Id.Equals(Constants.ASDA_A3_EP_AXIS_ID, StringComparison.InvariantCultureIgnoreCase)) {
				return index;
			}

			return CalculateIndex(index, deviceObject, Constants.INDEX_INCREMENT);
		}

		/// <summary>
		/// Calculates the index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="deviceObject">The device object.</param>
		/// <param name="offset">The offset.</param>
		/// <returns></returns>
		public static ushort CalculateIndex(ushort index, IObject deviceObject, ushort offset) {
			if (deviceObject == null || offset == 0) {
				return index;
			}

			var newIndex = index;
			int projectHandle = deviceObject.MetaObject.ProjectHandle;
			var psdevObj = APEnvironment.PSHelper.FindNode(deviceObject.MetaObject.ObjectGuid, projectHandle);
			if (psdevObj == null) {
				return index;
			}

			try {
				var deviceIndex = psdevObj.Index;

				// The offset grows with the device's position, e.g. index 0x2000, position 2 and
				// offset 0x100 give 0x2200; a result above 65535 throws and the unchanged index is
				// returned.
				newIndex = Convert.ToUInt16(index + deviceIndex * offset);
			} catch (Exception) {
			}

			return newIndex;
		}

        /// <summary>
        /// Try to convert the string value to UInt32
        /// </summary>
        /// <param name="conv">IConverterFromIEC</param>
        /// <param name="stValue">IEC-String</param>
        /// <param name="uiValue">out parameter</param>
        public static bool TryConvertToUInt32(IConverterFromIEC conv, string stValue, out UInt32 uiValue) {
			// Null or empty text, or no converter, gives false with 0.
			if(string.IsNullOrEmpty(stValue) || conv == null) {
				uiValue = 0;
				return false;
			}
			try {
				object obj;
				TypeClass typeClass;
				conv.GetInteger(stValue, out obj, out typeClass);
				// Negative or too-large values throw in Convert and give false, not a truncated
				// value.
				uiValue = Convert.ToUInt32(obj, CultureInfo.InvariantCulture);
				return true;
			} catch(Exception) {
				uiValue = 0;
				return false;
			}
        }
        /// <summary>
        /// Try to convert the string value to UInt16
        /// </summary>
        /// <param name="conv">IConverterFromIEC</param>
        /// <param name="stValue">IEC-String</param>
        /// <param name="uiValue">out parameter</param>
		public static bool TryConvertToUInt16(IConverterFromIEC conv, string stValue, out UInt16 uiValue) {
			if(string.IsNullOrEmpty(stValue) || conv == null) {
				uiValue = 0;
				return false;
			}
			try {
				object obj;
				TypeClass typeClass;
				conv.GetInteger(stValue, out obj, out typeClass);
				uiValue = Convert.ToUInt16(obj, CultureInfo.InvariantCulture);
				return true;
			} catch(Exception) {
				uiValue = 0;
				return false;
			}
		}
	}
}
