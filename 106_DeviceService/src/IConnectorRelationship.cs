using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Device;

namespace DeviceService
{
	/// <summary>
	/// Ties a rule about allowed children to one explicit connector rather than a whole device.
	/// </summary>
	public interface IConnectorRelationship
	{
		bool MatchConnector(IExplicitConnector explicitConnector);

		bool MatchChild(IDeviceIdentification childIdentification);

		IDeviceFilter Filter { get; }
	}
}
