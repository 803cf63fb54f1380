/*
 * Returns a nullable bool for a binding, allowing true, false or null.
 */
namespace CodeBase.DeviceBinding
{
	public interface IIgnorePropertyProvider
	{
		bool? IgnoreProperty(IDeviceBinding deviceBinding);
	}
}
