/*
 * Helpers for the high-speed I/O editor that classify devices and find device nodes in the project
 * tree. Most Is* checks ask EditorConfigData whether a device identification matches a named
 * category, and the composite checks and GetLogicalFunctionType are built from them. The node
 * lookups walk a parent's children and filter by device identity; the ObjectId variants also
 * filter by an id read from a connector parameter through GetObjectId. The other helpers build a
 * config factory from a device's match info, validate a scaling and gear setting, and copy a value
 * between filter items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.HighSpeedIO.Model; using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core.Attributes;

namespace PelreLin.FenlaRex.HighSpeedIO
{
	class Utilities
	{
		/// <summary>
		/// Returns null when the device has no match info or its cf_guid parameter does not parse
		/// as a GUID; otherwise the component manager creates the factory registered under that
		/// GUID.
		/// </summary>
		public static IConfigFactory CreateConfigFactory(IDeviceObject deviceObj)
		{
			IDeviceMatchInfo matchInfo;
			if (!EditorConfigData.Instance.GetMatchInfo(deviceObj, out matchInfo)) return null;
			
			if (!Guid.TryParse(matchInfo.Params["cf_guid"], out var configFactoryGuid)) return null;
			return ComponentManager.Singleton.CreateInstance<IConfigFactory>(configFactoryGuid);
		}
		
		public static bool IsBuiltInIo(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_BUILT_IN_IO");
		}

		public static bool IsDigitalIo(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_DIO");
		}

		public static bool IsSsiEncoder(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_SSI_ENCODER");
		}

		public static bool IsEncoderAxis(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_ENCODER_AXIS");
		}
		public static bool IsPulseEncoder(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_PULSE_ENCODER");
		}
		
		public static bool IsCounter(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_COUNTER");
		}

		public static bool IsTimer(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_TIMER");
		}

		public static bool IsCapComp(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_CAPTURE_COMPARE");
		}
		
		public static bool IsCompare(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_COMPARE");
		}
		
		public static bool IsCapture(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_CAPTURE");
		}
		public static bool IsPulseOutput(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_PULSE_OUTPUT");
		}
		public static bool IsPulseOutputAxis(IDeviceIdentification deviceId)
		{
			return EditorConfigData.Instance.CanMatchDevice(deviceId, "HSIO_PO_AXIS");
		}

		public static bool IsEmptySlot(IDeviceIdentification deviceId, IMetaObjectStub metaObject)
		{
			// A device with no parent is never an empty slot. The parent must also be found in the
			// same project and be a device object.
			if (metaObject.ParentObjectGuid == Guid.Empty) return false;
			var parentNode = APEnvironment.PSHelper.FindNode(metaObject.ParentObjectGuid, metaObject.ProjectHandle);
			if (parentNode == null) return false;
			var devObj = parentNode.GetObject() as IDeviceObject5;			
			if (devObj == null) return false;

			//  SUB DEVICE not match
			if (!deviceId.Id.Equals("0000 0000")) return false; 

			// A device can be an empty slot only if its id equals the literal checked above and
			// its parent is classed as built-in I/O, pulse encoder, capture/compare or pulse
			// output.
			return IsBuiltInIo(devObj.DeviceIdentification) ||
					IsPulseEncoder(devObj.DeviceIdentification) ||
					IsCapComp(devObj.DeviceIdentification) ||
					IsPulseOutput(devObj.DeviceIdentification) ||
					IsPulseOutput(devObj.DeviceIdentification);
		}
		
		/// <summary>
		/// True if the device falls into any of the twelve categories checked below.
		/// </summary>
		public static bool IsBuiltInIOOrSubDevice(IDeviceIdentification deviceId)
		{
			return IsBuiltInIo(deviceId) ||
					IsDigitalIo(deviceId) ||
					IsSsiEncoder(deviceId) ||
					IsEncoderAxis(deviceId) || IsPulseEncoder(deviceId) || 
					IsCounter(deviceId) ||
					IsTimer(deviceId) ||
					IsCapComp(deviceId) || IsCapture(deviceId) || IsCompare(deviceId) ||
					IsPulseOutput(deviceId) || IsPulseOutputAxis(deviceId);
		}
		
		/// <summary>
		/// Resolves the device object by GUID within the given project first, and returns false if
		/// no device object is found.
		/// </summary>
		public static bool IsBuiltInIo(int projectHandle, Guid objectGuid)
		{
			var devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(objectGuid, projectHandle);
			if (devObj == null) return false;
			return IsBuiltInIo(devObj.DeviceIdentification);
		}
		
		/// <summary>
		/// Checks run in this order and the first match wins, so a device matching both counter and
		/// timer gets Cnt. Categories not tested here, such as digital I/O or encoder axis, give
		/// Unknown.
		/// </summary>
		public static LogicalFunctionType GetLogicalFunctionType(IDeviceIdentification deviceId)
		{
			if (IsCounter(deviceId)) return LogicalFunctionType.Cnt;
			else if (IsTimer(deviceId)) return LogicalFunctionType.Tmr;
			else if (IsSsiEncoder(deviceId)) return LogicalFunctionType.SSI;
			else if (IsPulseOutput(deviceId)) return LogicalFunctionType.Po;
			else if (IsCapture(deviceId)) return LogicalFunctionType.Cap;
			else if (IsCompare(deviceId)) return LogicalFunctionType.Cmp;
			return LogicalFunctionType.Unknown;
		}

		/// <summary>
		/// Scaling increments, scaling units, the first gear output value and the second motor
		/// turns value must all be positive before the ratio helper runs. Its two outputs are
		/// discarded, so only its success is returned.
		/// </summary>
		public static bool IsMechanismSettingValid(int scalingIncs, double scalingUnits, int gearOutput1, uint gearOutput2, uint motorTurns1, int motorTurns2)
		{
			if (scalingIncs <= 0 || scalingUnits <= 0 || gearOutput1 <= 0 || motorTurns2 <= 0) return false;
			return Utility.CreateRatioTechUnitsDriveByFloat(scalingIncs, 
															motorTurns1, motorTurns2, 
															gearOutput1, gearOutput2, 
															scalingUnits, false, 
															out _, out _);
		}
		
		/// <summary>
		/// A channelId of -1 matches a child at any index; otherwise the child's Index must equal
		/// channelId. In both cases the child must hold the same device type as deviceId.
		/// </summary>
		public static bool FindNodeByPosition(IPSNode parentNode, IDeviceIdentification deviceId, int channelId)
		{
			if (parentNode == null) return false;
			return APEnvironment.PSHelper
								.GetChildren<IDeviceObject>(parentNode, DeviceTreeMode.ChildrenOfSameDevice)
								.Select( node => new { node = node, devObj = node.GetObject().MetaObject.Object as IDeviceObject})
								.Where(a => (a.node.Index == channelId || channelId == -1) &&  a.devObj != null && APEnvironment.DeviceTypeHelper.IsSameDevice(a.devObj.DeviceIdentification, deviceId))
								.Select(a => a.devObj)
								.Any()
				;
		}

		/// <summary>
		/// Unlike FindNodeByPosition, this compares the channel with the object id read from each
		/// matching child's connector parameter, not with the child's index.
		/// </summary>
		public static bool FindNodeByObjectId(IPSNode parentNode, IDeviceIdentification deviceId, int channelId, int connectorId, long paramId)
		{
			if (parentNode == null) return false;
			var subNodeList = APEnvironment.PSHelper
											.GetChildren<IDeviceObject>(parentNode, DeviceTreeMode.ChildrenOfSameDevice)
											.Select( node => new { node = node, devObj = node.GetObject().MetaObject.Object as IDeviceObject})
											.Where(a => a.devObj != null && APEnvironment.DeviceTypeHelper.IsSameDevice(a.devObj.DeviceIdentification, deviceId))
											.Select(a => a.devObj);
			if (!subNodeList.Any()) return false;

			int objectId = -1;
			// objectId is shared by every lambda call, so each child's read overwrites it just
			// before the comparison.
			return subNodeList.Where(dev => GetObjectId(dev, connectorId, paramId, out objectId) && channelId == objectId ).Any();
		}


		/// <summary>
		/// Null or empty text counts as id 0 with success; otherwise the text must parse as an int.
		/// For example, "12" gives 12, and "x" gives false with objId set to 0 by TryParse. A
		/// failed read returns false with objId -1.
		/// </summary>
		public static bool GetObjectId(IDeviceObject deviceObject, int connectorId, long parameterId, out int objId)
		{
			objId = -1;
			if (!APEnvironment.DataElementHelper.GetValue(deviceObject, connectorId, parameterId, null, out var objIdStr)) return false;
			if (string.IsNullOrEmpty(objIdStr))
			{
				objId = 0;
				return true;
			}
			return int.TryParse(objIdStr, out objId);
		}
		
		/// <summary>
		/// Searches the HSIO config object's child nodes for the first one whose module
		/// identification matches moduleId ignoring case, so "ab1" matches "AB1". Returns null when
		/// the config object or such a child is missing.
		/// </summary>
		public static IPSNode GetModuleNode(IHighSpeedIOConfig hsioCfg, string moduleId)
		{
			var hsioCfgObject = hsioCfg.ConfigParser.GetMetaObject(nameof(HighSpeedIoCfgBase), false);
			if (hsioCfgObject == null) return null;
			
			var moduleNode = hsioCfg.GetNode(hsioCfgObject.ObjectGuid).GetNodes()
									.Select(node => new {node = node, devObj = node.GetObject().MetaObject.Object as IDeviceObject})
									.Select(a => new {node = a, id = a.devObj?.DeviceIdentification as IModuleIdentification})
									.Where(a => (a.id != null && a.id.ModuleId.Equals(moduleId, StringComparison.OrdinalIgnoreCase)))
									.Select(a => a.node.node)
									.FirstOrDefault()
									;
            return moduleNode;
        }

		/// <summary>
		/// Returns the first child that is a device of the given subcategory and whose object id
		/// equals channelId. Children without a device object or of another subcategory are
		/// skipped.
		/// </summary>
		public static IPSNode GetChildNodeByObjectId(IPSNode parent, string subcategory, int channelId, int connectorId, long parameterId)
		{
			if (parent == null) return null;
			var pousNodes = parent.GetNodes();
			if (!pousNodes.Any()) return null;

			foreach (var node in pousNodes)
			{
				var pousDeviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(node);
				if (pousDeviceObj == null) continue;
				if (EditorConfigData.Instance.IsMatchedDevice(pousDeviceObj, subcategory) != true) continue;

				int objectId = -1;
				if (GetObjectId(pousDeviceObj, connectorId, parameterId, out objectId) && objectId == channelId)
					return node;
			}
            return null;
        }
		
		/// <summary>
		/// Copies the selected item's Value onto every item whose Name contains "IN" as a
		/// case-sensitive substring, which can include the selected item itself. Does nothing if
		/// the selection is not a FilterModel or the source is null.
		/// </summary>
		public static void SyncINValue(object selectedItem, System.Collections.IEnumerable itemsSource)
		{
			var selectedStrategyItem = selectedItem as FilterModel;
			if ((selectedStrategyItem == null) || (itemsSource == null)) return; 
			foreach (FilterModel item in itemsSource)
			{
				{
					if (item.Name.Contains("IN"))
					{
						item.Value = selectedStrategyItem.Value;
					}
				}
			}
			return;
		}

	}
}
