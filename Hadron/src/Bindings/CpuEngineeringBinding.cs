// The part's own missing code (Hadron.Bindings), written for this build from its caller (166's program update, which
// turns each row into a linear scaling of EngineeringPrg); not the vendor's own file. Compiled into 166_Hadron.
using System.Collections.Generic;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
    /// <summary>
    /// One engineering-unit row of the Hadron CPU ("074B HX3040"): the input variable, ranging InputMin..InputMax, scaled
    /// linearly into the engineering variable, ranging EngMin..EngMax. In this build's layout the rows are the entries of
    /// the CPU connector's parameter list with header 31000, sub-elements "Input", "Engineering" (variable names) and
    /// "InputMin", "InputMax", "EngMin", "EngMax" (numbers).
    /// </summary>
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Hadron.CPU")]
    [ParametersListHeader(31000)]
    public class CpuEngineeringBinding : IDeviceBinding, IDeviceIndexed
    {
        public IMetaObject MetaObject { get; private set; }

        /// <summary>The row's position in the list; it names the row's scaling constants, so it is unique in a device.</summary>
        public int Index { get; set; }

        [ParameterBind("Input")]
        public string Input { get; set; }

        [ParameterBind("Engineering")]
        public string Engineering { get; set; }

        [ParameterBind("InputMin")]
        public float InputMin { get; set; }

        [ParameterBind("InputMax")]
        public float InputMax { get; set; }

        [ParameterBind("EngMin")]
        public float EngMin { get; set; }

        [ParameterBind("EngMax")]
        public float EngMax { get; set; }

        public IList<IArrayDimension> InputArrayDimensions => CpuVariableDimensions.Of(MetaObject, Input);

        /// <summary>The array dimensions of the engineering variable (none: a scalar).</summary>
        public IList<IArrayDimension> EngArrayDimensions => CpuVariableDimensions.Of(MetaObject, Engineering);

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
