// The part's own missing code (Hadron.Bindings), written for this build from its caller (166's events-routing cross-setting
// verifier); not the vendor's own file. Compiled into 166_Hadron.
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
    /// <summary>
    /// One events-routing row of the Hadron CPU ("074B HX3040"): the event read from the input variable is routed to the
    /// output variable. In this build's layout the rows are the entries of the CPU connector's parameter list with header
    /// 32000, sub-elements "Input" and "Output" (variable names).
    /// </summary>
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Hadron.CPU")]
    [ParametersListHeader(32000)]
    public class CpuEventsRoutingBinding : ICpuEventsRoutingBinding
    {
        public IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        [ParameterBind("Input")]
        public string InputVariableName { get; set; }

        [ParameterBind("Output")]
        public string OutputVariableName { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
