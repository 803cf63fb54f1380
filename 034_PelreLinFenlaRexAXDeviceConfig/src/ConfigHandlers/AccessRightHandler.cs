/*
 * Applies access rights to existing parameters in the host parameter sets of a device's
 * connectors, working on a modifiable copy of the device. Process walks every parameter set of the
 * operation, resolves the connector by id, parses the parameter id and both access values, and
 * passes them to SetAccessRight. The device's meta object is stored once after the loop, so all
 * changes of one operation are committed together. Validate performs no checks.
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
	[TypeGuid("{9C58D56F-4E4F-488D-A84E-08BFCB6EABCE}")]
	internal class AccessRightHandler : IDeviceConfigHandler
	{
		private const string PARAM_ONLINEACCESS = "online_access";
		private const string PARAM_OFFLINEACCESS = "offline_access";

		public string OperationType { get { return "SetAccessRight"; } }

		public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
		{
			PELTELOR.ElreVia.DeviceObject.IDeviceObject dev = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);
			foreach (IConfigParamSet paramSet in op.ParamSetList)
			{
				int connId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
				IConnector conn = APEnvironment.DeviceObjectHelper.GetConnector(dev, connId);
				// A connector id that does not resolve on this device skips only this parameter
				// set; the remaining sets are still applied.
				if (conn == null)
					continue;
				
				long id = Convert.ToInt64(ConfigHelper.ConvertFromIECValue(paramSet.GetValue(DeviceConfigDataBase.PARAM_ID)), CultureInfo.InvariantCulture);
				// The online and offline values arrive as integers and are cast directly to
				// AccessRight.
				var onlineAccess = (AccessRight)Convert.ToInt32(paramSet.GetValue(PARAM_ONLINEACCESS), CultureInfo.InvariantCulture);
				var offlineAccess = (AccessRight)Convert.ToInt32(paramSet.GetValue(PARAM_OFFLINEACCESS), CultureInfo.InvariantCulture);
				SetAccessRight(conn, id, onlineAccess, offlineAccess);
			}
            APEnvironment.ObjectMgr.SetObject(dev.MetaObject);
		}

		/// <summary>
		/// Changes only a parameter that already exists in the host parameter set; an id that is
		/// not found is ignored, not created. The boolean argument selects online (true) or offline
		/// (false) access.
		/// </summary>
		private void SetAccessRight(IConnector connector, long lId, AccessRight onlineAccess, AccessRight offlineAccess)
		{
			var hostParamSet = connector.HostParameterSet as IParameterSet2;
			if (hostParamSet.Contains(lId))
			{
				var para = hostParamSet.GetParameter(lId) as IDataElement8;
				para.SetAccessRight(true, onlineAccess);
				para.SetAccessRight(false, offlineAccess);
			}
		}

		public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
		{

		}
	}
}
