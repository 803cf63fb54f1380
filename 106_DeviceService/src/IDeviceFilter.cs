/*
 * Maps a device identification to its include rule and carries an optional, nullable child count
 * limit.
 */
using PELTELOR.ElreVia.Core.Device;
using System.Collections.Generic;

namespace DeviceService
{
	public interface IDeviceFilter
	{
		IDeviceInclude GetInclude(IDeviceIdentification deviceIdentification);
		int? MaxChildrenCount { get; }
		IEnumerable<IDeviceInclude> Includes { get; }
	}
}
