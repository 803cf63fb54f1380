/*
 * One constraints set tied to a PLC. MatchPlc tests whether the set applies, and lookups return
 * its device, connector, library and object relationships. The parent-child check returns a bool
 * and reports acceptability separately through an out flag.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
	public interface IDeviceConstraints
	{
		bool MatchPlc(IDeviceIdentification plcIdentification);

		IDeviceRelationship GetDeviceRelationship(IDeviceIdentification deviceIdentification);

		IConnectorRelationship GetConnectorRelationship(IExplicitConnector explicitConnector);

		ILibraryRelationship LibraryRelationship { get; }

		IObjectRelationship ObjectRelationship { get; }

		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification,
			IDeviceIdentification parentIdentification,
			IDeviceIdentification childIdentification,
			out bool parentChildAcceptable);
	}
}
