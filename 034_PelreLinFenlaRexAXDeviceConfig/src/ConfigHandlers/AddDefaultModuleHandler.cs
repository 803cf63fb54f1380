/*
 * Adds default child modules to a device as the configuration describes them. Process clears
 * DefaultModules and runs the base connector processing. Through HandleParamSet, that processing
 * may register an additional interface on a connector and collect a resolved device property.
 * AddDefaultModules then inserts each collected module as a child device unless an equivalent
 * child already exists. Nothing is collected or added while an undo is in progress.
 */
using System;
using Utility = PelreLin.FenlaRex.ControlLib.Utility;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
	[TypeGuid("{131DF877-A7E5-445F-90D2-EBAC6BF9A6AD}")]
	internal class AddDefaultModuleHandler : BaseConnectorHandler
	{
		private const int REV_LENGTH = 8;

		private const int MODULE_DEVICE_TYPE = 65;

		/// <summary>
		/// Filled by HandleParamSet and read by AddDefaultModules. Process resets it on every call,
		/// so it holds only entries from the current operation.
		/// </summary>
		private IList<IDiaDeviceProperty> DefaultModules { get; set; }

		public override string OperationType { get { return "AddDefaultModule"; } }

		public override void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
		{
			if (APEnvironment.UndoMgr.IsInUndo)
				return;

			DefaultModules = new List<IDiaDeviceProperty>();

			base.Process(projectHandle, deviceObject, op);

			AddDefaultModules(deviceObject, DefaultModules);
		}

		protected override void HandleParamSet(IConnector7 connector, IConfigParamSet paramSet)
		{
			if (paramSet.ContainsParam("interface"))
			{
				connector.AdditionalInterfaces.Add(paramSet.GetValue("interface"));
			}

			IDiaDeviceProperty defModule;
			if (TryGetDefaultModule(paramSet, connector, out defModule))
			{
				DefaultModules.Add(defModule);
			}
		}

		private void AddDefaultModules(IObject deviceObject, IList<IDiaDeviceProperty> defaultModules)
		{
			// The identifications of existing children are gathered once, before the loop, so
			// modules added below are not in idList when later entries are checked.
			var deviceObjs = new List<IPSNode>(APEnvironment.PSHelper.GetChildren(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid));
			var idList = new List<IDeviceIdentification>(new List<IPSNode>(deviceObjs).ConvertAll<IDeviceIdentification>((node) => APEnvironment.DeviceObjectHelper.GetDeviceId(node)));

			foreach (var devProperty in defaultModules)
			{
				// A module counts as present when a child has the same type and GetCompatibleId
				// yields compatible ids for both that are equal ignoring case. If either id has no
				// compatible id, that child does not match.
				if (idList.Exists(ID => ID.Type == devProperty.Id.Type && 
										Utility.Utility.GetCompatibleId(ID.Id, ID.Version, false, out string compatibleId) &&
										Utility.Utility.GetCompatibleId(devProperty.Id.Id, devProperty.Id.Version, false, out string compatibleId_)
										&& compatibleId.Equals(compatibleId_, StringComparison.InvariantCultureIgnoreCase)))
					continue;
					
				APEnvironment.DeviceObjectHelper.AddDeviceObject(devProperty.Id.Type, devProperty.Id.Id, devProperty.Id.Version, null, deviceObject.MetaObject.ObjectGuid, Guid.NewGuid(), devProperty.DefaultInstanceName);
			}
		}

		private bool TryGetDefaultModule(IConfigParamSet paramSet, IConnector7 connector, out IDiaDeviceProperty devProperty)
		{
			devProperty = null;
			if (!paramSet.ContainsParam(DeviceConfigDataBase.PARAM_TYPE) || !paramSet.ContainsParam(DeviceConfigDataBase.PARAM_ID))
			{
				return false;
			}

			int type = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_TYPE), CultureInfo.InvariantCulture);
			string id = paramSet.GetValue(DeviceConfigDataBase.PARAM_ID);

			string version;
			// When a version can be determined, only a compatible device property for that version
			// is accepted, with no fallback to the latest one. The latest property is looked up
			// only when no version is available.
			if (TryGetDeviceVersion(paramSet, connector, out version))
			{
				var convertedId = ConvertId(type, id, version);
				if (APEnvironment.DeviceTypeHelper.GetCompatibleDeviceProperty(type, convertedId, version, out devProperty))
				{
					return true;
				}
			}
			else if (APEnvironment.DiaDeviceRepo.GetLatestDeviceProperty(type, id, out devProperty))
			{
				return true;
			}

			return false;
		}

		private string ConvertId(int type, string id, string version)
		{
			if (type.Equals(MODULE_DEVICE_TYPE))
			{
				return id + version.Replace(".", "0").PadLeft(REV_LENGTH, '0');
			}

			return id;
		}

		/// <summary>
		/// An explicit "version" parameter wins. Otherwise both host_parameter_id and host_conn_itf
		/// must be present, and the version is read from the root controller of the connector's
		/// device, at the connector found for that interface. Any missing piece returns false with
		/// an empty version.
		/// </summary>
		private bool TryGetDeviceVersion(IConfigParamSet paramSet, IConnector7 connector, out string version)
		{
			version = string.Empty;
			if (paramSet.ContainsParam("version"))
			{
				version = paramSet.GetValue("version");
				return true;
			}

			if (paramSet.ContainsParam("host_parameter_id") && paramSet.ContainsParam("host_conn_itf"))
			{
				var hostItf = paramSet.GetValue("host_conn_itf");
				var hostPramId = Convert.ToInt32(paramSet.GetValue("host_parameter_id"), CultureInfo.InvariantCulture);
				var dev = connector.GetDeviceObject();
				if (dev != null)
				{
					var ctrlDev = APEnvironment.PSHelper.GetRootController(dev.MetaObject.ObjectGuid, dev.MetaObject.ProjectHandle);
					int conId;
					if (ctrlDev != null && APEnvironment.DeviceTypeHelper.TryGetConnectorId(hostItf, ctrlDev, out conId))
					{
						version = APEnvironment.DeviceTypeHelper.GetDeviceVersion(ctrlDev, conId, hostPramId);
						return true;
					}
					return false;
				}
			}
			return false;
		}

	}
}
