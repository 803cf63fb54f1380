/*
 * Gives an object a settable integer index.
 */
namespace CodeBase.DeviceBinding
{
	public interface IDeviceIndexed
	{
		int Index { get; set; }
	}
}
