using CodeBase.DeviceBinding;
using _3S.ElreVia.DeviceObject;
using Hadron.Bindings.Properties;
using CodeBaseUI.Grid;
using CodeBase.Mappings;
using _3S.ElreVia.Core.Objects;
namespace Hadron.Bindings
{
	/// <summary>
	/// Implementers must also satisfy IDeviceBinding and IDeviceIndexed, and they expose one input
	/// and one output variable name.
	/// </summary>
	public interface ICpuEventsRoutingBinding: IDeviceBinding, IDeviceIndexed
	{
		string InputVariableName { get; set; }
		string OutputVariableName { get; set; }
	}
}
