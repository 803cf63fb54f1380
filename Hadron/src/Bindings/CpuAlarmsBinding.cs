// The part's own missing code (Hadron.Bindings), written for this build from its caller (166's program update, which
// turns each row into a line of AlarmPrg); not the vendor's own file. Compiled into 166_Hadron.
using System.Collections.Generic;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
    /// <summary>
    /// One alarm row of the Hadron CPU ("074B HX3040"): the alarm variable is set while the input variable is greater
    /// (or less) than the setpoint. In this build's layout the rows are the entries of the CPU connector's parameter list
    /// with header 30000, sub-elements "Alarm", "Input", "Setpoint" (variable names) and "AlarmType" (0 greater, 1 less).
    /// </summary>
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Hadron.CPU")]
    [ParametersListHeader(30000)]
    public class CpuAlarmsBinding : IDeviceBinding, IDeviceIndexed
    {
        public IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        [ParameterBind("Alarm")]
        public string Alarm { get; set; }

        [ParameterBind("Input")]
        public string Input { get; set; }

        [ParameterBind("Setpoint")]
        public string Setpoint { get; set; }

        [ParameterBind("AlarmType")]
        public AlarmTypeEnum AlarmType { get; set; }

        /// <summary>The array dimensions of the alarm variable (none: a scalar).</summary>
        public IList<IArrayDimension> AlarmArrayDimensions => CpuVariableDimensions.Of(MetaObject, Alarm);

        public IList<IArrayDimension> InputArrayDimensions => CpuVariableDimensions.Of(MetaObject, Input);

        public IList<IArrayDimension> SetpointArrayDimensions => CpuVariableDimensions.Of(MetaObject, Setpoint);

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
