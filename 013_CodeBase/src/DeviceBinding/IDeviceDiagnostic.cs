/*
 * Extends a device binding with a settable diagnostic variable string.
 */
namespace CodeBase.DeviceBinding
{
	public interface IDeviceDiagnostic : IDeviceBinding
	{
		string DiagnosticVariable { get; set; }
	}
}
