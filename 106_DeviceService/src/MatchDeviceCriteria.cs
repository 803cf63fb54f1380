/*
 * Predicate delegate returning a bool for a device identification; it is used as the device match
 * criteria.
 */
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
	public delegate bool MatchDeviceCriteria(IDeviceIdentification deviceIdentification);
}
