/*
 * Declares an indexed device binding that carries two settable variable names, one for input and
 * one for output.
 */
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.DeviceObject;
using Hadron.Bindings.Properties;
using CodeBaseUI.Grid;
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core.Objects;
namespace Hadron.Bindings
{
	public interface ICpuEventsRoutingBinding: IDeviceBinding, IDeviceIndexed
	{
		string InputVariableName { get; set; }
		string OutputVariableName { get; set; }
	}
}
