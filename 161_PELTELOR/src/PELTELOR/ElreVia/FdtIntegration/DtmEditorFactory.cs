using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.PlugIns;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtIntegration
{
	/// <summary>
	/// Summary description for DtmEditorFactory.
	/// </summary>
	[TypeGuid("{5046B4F9-5D3C-48d8-B943-0C4FA918076A}")]
	public class DtmEditorFactory : IConnectorEditorFactory
	{
		#region Constructor

		/// <summary>
		/// Constructs a new DtmEditorFactory instance.
		/// </summary>
		public DtmEditorFactory()
		{
		}

		#endregion

		#region Private Member

		/// <summary>
		/// Bus type of the connector from the last successful GetMatch. Create passes it to the new
		/// editor, so Create must follow a GetMatch call that returned 100 on the same instance.
		/// </summary>
		private int _nBusType;

		#endregion

		#region IConnectorEditorFactory Members

		/// <summary>
		/// Creates a new device editor.
		/// </summary>
		/// <param name="deviceObject">Reference device object</param>
		/// <param name="connector">Reference connector object</param>
		/// <param name="paramFilter">Delegate for filtering device parameters</param>
		/// <returns>IDeviceEditor</returns>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new DtmEditor(_nBusType);
		}

		/// <summary>
		/// Tests a device editor for attached plug-in to connect.
		/// </summary>
		/// <param name="deviceObject">Reference device object</param>
		/// <param name="connector">Reference connector object</param>
		/// <returns>Match levvel</returns>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			// All four driver attributes must be present; if any is null the device gets no match
			// (-1).
			string sDtmType = deviceObject.Attributes["dtmType"];
			string sDtmProgID = deviceObject.Attributes["dtmProgID"];
			string sDeviceTypeInfo = deviceObject.Attributes["dtmDeviceTypeInfo"];
			string sSupportedFdtVersion = deviceObject.Attributes["supportedFdtVersion"];
			if ((sDtmType != null) && (sDtmProgID != null) && (sDeviceTypeInfo!= null) && (sSupportedFdtVersion != null))
			{
				// Both the short and the long role names are accepted for each driver role.
				switch (sDtmType)
				{
					case "communication":
					case "CommunicationDTM":
						// Communication DTMs will always connected to the gateway's backplane connector
						if (connector.ConnectorRole == ConnectorRole.Client && !connector.IsExplicit)
						{
							// Only a successful match records the bus type; every failed path
							// leaves the previous value in place.
							_nBusType = connector.ModuleType;
							return 100;
						}
						break;

					case "gateway":
					case "GatewayDTM":
						// Gateway DTMs are master modules and will always connect to devices
						if (deviceObject.DeviceIdentification.Type == DeviceTypes.MasterModule)
						{
							// Gateway DTMs must be connected to the backplane connector
							if (connector.ConnectorRole == ConnectorRole.Server)
							{
								// A master module with a gateway driver matches only through its
								// server connector.
								_nBusType = connector.ModuleType;
								return 100;
							}
						}
						else
						{
							// Gateway DTMs may be connected in a FDT 1.0 style manner to the Master Module's parameter
							if (connector.ConnectorRole == ConnectorRole.Client)
							{
								// A gateway driver that is not on a master module matches through
								// a client connector instead.
								_nBusType = connector.ModuleType;
								return 100;
							}
						}
						break;

					case "device":
					case "module":
					case "block":
					case "DeviceDTM":
					case "ModuleDTM":
					case "BlockTypeManager":
						if (connector.ConnectorRole == ConnectorRole.Server)
						{
							_nBusType = connector.ModuleType;
							return 100;
						}
						break;
					// An unknown driver role never matches, even when all attributes are present.
					default:
						return -1;
				}
			}
			return -1;
		}
		#endregion
	}
}
