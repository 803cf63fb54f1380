/*
 * Forwards the object provider, device object identifier, parameter ID and configuration item path
 * unchanged to the base provider. Its constructor is internal, so only this assembly creates
 * instances.
 */
#region

using PELTELOR.ElreVia.Core.Language;

#endregion

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
	public class DeviceParameterProvider : BaseParameterProvider
	{
		internal DeviceParameterProvider(IDeviceObjectProvider deviceObjectProvider, string deviceObjectIdentifier,
			long parameterId, string configItemPath)
			: base(deviceObjectProvider, deviceObjectIdentifier, parameterId, configItemPath)
		{
		}
	}
}
