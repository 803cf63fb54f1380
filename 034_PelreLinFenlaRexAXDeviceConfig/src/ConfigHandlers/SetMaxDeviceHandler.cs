/*
 * Writes a maximum device count into a connector adapter, computing it from the controller's
 * custom device settings and built-in defaults. HandleParamSet locates the controller above the
 * connector's device and asks GetMaxVal for the value and the adapter index. It sets the adapter's
 * _nMaxDevices field through reflection only when the value is not negative and the index exists.
 * GetMaxVal returns -1 to mean skip.
 */
using System;
using Utility = PelreLin.FenlaRex.CommonUtilities.Utility;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
	[TypeGuid("{86A0D442-3077-4BAD-A00F-278BD8AE7F19}")]
	internal class SetMaxDeviceHandler : BaseConnectorHandler
	{
		/// <summary>
		/// Keys are the section names GetMaxVal accepts; any section not listed makes it return -1.
		/// 2147483647 is int.MaxValue.
		/// </summary>
		private readonly Dictionary<string, int> defaultValues = new Dictionary<string, int>
		                                                         	{
																		 { "slave_limitation",1024 }, 
                                                                         { "canopen_slave_limitation",2147483647 }, 
                                                                         { "modbusTCP_slave_limitation",32 }, 
                                                                         { "canopen_manager_limitation", 2147483647 }
		                                                         	};

		public override string OperationType { get { return "SetVarMax"; } }

		protected override void HandleParamSet(PELTELOR.ElreVia.DeviceObject.IConnector7 connector, IConfigParamSet paramSet)
		{
			var dev = connector.GetDeviceObject();
			var node = APEnvironment.PSHelper.FindNode(dev.MetaObject.ObjectGuid);
			var ctrlNode = APEnvironment.PSHelper.GetControllerNode(node);
			var ctrlDev = APEnvironment.DeviceObjectHelper.GetDeviceObject(ctrlNode);
			int adapterIndex;
			var maxVal = GetMaxVal(ctrlDev.DeviceInfo, paramSet, connector, out adapterIndex);
			if (maxVal < 0)
			{
				return;
			}

			if (connector.Adapters.Count > adapterIndex)
			{
				Reflection.SetPrivateFieldValue(connector.Adapters[adapterIndex], "_nMaxDevices", maxVal);
			}
		}

		internal int GetMaxVal(PELTELOR.ElreVia.DeviceObject.IDeviceInfo deviceInfo, IConfigParamSet paramSet, PELTELOR.ElreVia.DeviceObject.IConnector7 conn, out int adapterIndex)
		{
			adapterIndex = -1;
			var customSettings = new Utility.CustomSettings(deviceInfo.Custom);
			// Both adapter and sectionname are required. settingname is optional, and a blank one
			// is passed to GetSettingValue as null.
			if (!paramSet.ContainsParam("adapter") || !paramSet.ContainsParam("sectionname"))
				return -1;
			var sectionName = paramSet.GetValue("sectionname");
			var settingName = paramSet.GetValue("settingname");

			var strVal = customSettings.GetSettingValue(sectionName, string.IsNullOrWhiteSpace(settingName) ? null : settingName);
			adapterIndex = Convert.ToInt32(paramSet.GetValue("adapter"), CultureInfo.InvariantCulture);
			int connId = Convert.ToInt32(paramSet.GetValue(ConfigData.DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
			// A parameter set applies only to the connector whose id it names; for any other
			// connector -1 is returned, even though adapterIndex has already been set.
			if (conn.ConnectorId != connId)
				return -1;

			int ddfmax = 0;
			if (!string.IsNullOrEmpty(strVal))
				ddfmax = Convert.ToInt32(strVal, CultureInfo.InvariantCulture);

			int defaultmax;
			if (!defaultValues.TryGetValue(sectionName, out defaultmax))
				return -1;

			return CalculateFinalMax(ddfmax, defaultmax, sectionName);
		}

		/// <summary>
		/// For slave_limitation the result is the larger of setting and default: a setting of 16
		/// gives 1024, and 2048 gives 2048. Other sections use the setting when it is non-zero and
		/// the default otherwise: modbusTCP_slave_limitation with no setting gives 32, and with a
		/// setting of 8 gives 8.
		/// </summary>
		private int CalculateFinalMax(int ddfmax, int defaultmax, string sectionName)
		{
			if (string.Equals(sectionName, "slave_limitation", StringComparison.InvariantCulture))// canmanaged, for backward compatibility, the max sould be 1024
			{
				return ddfmax > defaultmax ? ddfmax : defaultmax;
			}

			return ddfmax != 0 ? ddfmax : defaultmax;
		}
	}
}
