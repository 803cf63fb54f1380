/*
 * Contract pairing a connector match and a child match with the device filter that applies under
 * that connector.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
	public interface IConnectorRelationship
	{
		bool MatchConnector(IExplicitConnector explicitConnector);

		bool MatchChild(IDeviceIdentification childIdentification);

		IDeviceFilter Filter { get; }
	}
}
