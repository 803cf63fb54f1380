/*
 * Source of the constraints sets, returned as one enumerable sequence for callers to search.
 */
using System.Collections.Generic;

namespace DeviceService
{
	public interface IDeviceConstraintsProvider
	{
		IEnumerable<IDeviceConstraints> GetDevicesConstraints();
	}
}
