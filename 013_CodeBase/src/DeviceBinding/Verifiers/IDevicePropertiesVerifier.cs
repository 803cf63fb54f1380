/*
 * Checks a device binding with its adapter and yields zero or more property messages.
 */
namespace CodeBase.DeviceBinding.Verifiers
{
	using System.Collections.Generic;

	public interface IDevicePropertiesVerifier
	{
		IEnumerable<IDevicePropertyMessage> Verify(DeviceAdapter deviceAdapter, IDeviceBinding deviceBinding);
	}
}
