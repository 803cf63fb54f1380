/*
 * Exposes a list of device matches through a get-only IList property.
 */
namespace CodeBase.DeviceBinding
{
	using System.Collections.Generic;

	public interface IDeviceMatchProvider
	{
		IList<IDeviceMatch> DeviceMatches { get; }
	}
}
