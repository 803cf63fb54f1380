/*
 * Creates or replaces I/O mapping parameters in the host parameter sets of a device's connectors.
 * For each parameter set of the operation, Process resolves the connector and parses the id,
 * access rights, channel type, type string and name. It then calls AddConnectorParameter. The
 * device's meta object is stored once after all sets are handled. Validate performs no checks.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
	[TypeGuid("{C3E83DBB-D656-4F3B-8B6B-7F59C87B4417}")]
	internal class IOMAppingHandler : IDeviceConfigHandler
	{
		private const string PARAM_STR_TYPE = "str_type";
		private const string PARAM_ONLINEACCESS = "online_access";
		private const string PARAM_OFFLINEACCESS = "offline_access";

		public string OperationType { get { return "AddIOMapping"; } }

		public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
		{
			PELTELOR.ElreVia.DeviceObject.IDeviceObject dev = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);
			foreach (IConfigParamSet paramSet in op.ParamSetList)
			{
				int connId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
				IConnector conn = APEnvironment.DeviceObjectHelper.GetConnector(dev, connId);
				// A parameter set naming an unknown connector is skipped on its own; the remaining
				// sets are still handled.
				if (conn == null)
					continue;
				
				long id = Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), CultureInfo.InvariantCulture);
				var onlineAccess = (AccessRight)Convert.ToInt32(paramSet.GetValue(PARAM_ONLINEACCESS), CultureInfo.InvariantCulture);
				var offlineAccess = (AccessRight)Convert.ToInt32(paramSet.GetValue(PARAM_OFFLINEACCESS), CultureInfo.InvariantCulture);
				var type = (ChannelType)Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_TYPE), CultureInfo.InvariantCulture);
				var strType = paramSet.GetValue(PARAM_STR_TYPE);
				var name = paramSet.GetValue(DeviceConfigDataBase.PARAM_NAME);
				// The description passed is always empty; only the name carries content into the
				// string table.
				AddConnectorParameter(conn, id, name, String.Empty, onlineAccess, offlineAccess, type, strType);
			}
			APEnvironment.ObjectMgr.SetObject(dev.MetaObject);
		}

		private void AddConnectorParameter(IConnector connector, long lId, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType)
		{
			var hostParamSet = connector.HostParameterSet as IParameterSet2;
			var stringTable = hostParamSet.StringTable;
			// Name and description are wrapped as string references of the host set's string table
			// before the parameter is created.
			IStringRef nameRef = stringTable.CreateStringRef(string.Empty, string.Empty, name);
			IStringRef descRef = stringTable.CreateStringRef(string.Empty, string.Empty, description);
			// An existing parameter with the same id is removed first, so the parameter is rebuilt
			// entirely from the new values and none of its earlier settings are kept.
			if (hostParamSet.Contains(lId))
			{
				hostParamSet.RemoveParameter(lId);
			}
			hostParamSet.AddParameter(lId, nameRef, descRef, onlineAccess, offlineAccess, channelType, strType);
		}

		public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
		{

		}
	}
}
