/*
 * Relationship with device and child match tests and a filter. The parent-child check returns a
 * bool plus an out acceptability flag.
 */
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
	public interface IDeviceRelationship
	{
		bool MatchDevice(IDeviceIdentification deviceIdentification);

		bool MatchChild(IDeviceIdentification childIdentification);

		bool VerifyParentChildRelationship(IDeviceIdentification parentIdentification, IDeviceIdentification childIdentification, out bool parentChildAcceptable);

		IDeviceFilter Filter { get; }
	}
}
