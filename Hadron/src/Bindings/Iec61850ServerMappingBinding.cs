// The part's own missing code (Hadron.Bindings), written for this build from its caller (166's IEC 61850 mappings verifier);
// not the vendor's own file. Compiled into 166_Hadron.
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
    /// <summary>
    /// One mapping row of the IEC 61850 server device ("160E 0001"): the variable of the generated IEC 61850 list and the
    /// origin variable it is fed from. In this build's layout the rows are the entries of the server's parameter list
    /// with header 10000 (positions 10002 + row, as the verifier's messages place them), sub-elements
    /// "Iec61850Variable" and "OriginVariable".
    /// </summary>
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Nexto.IEC61850_SERVER")]
    [ParametersListHeader(10000)]
    public class Iec61850ServerMappingBinding : IDeviceBinding, IDeviceIndexed
    {
        public Iec61850ServerMappingBinding()
        {
            Iec61850MappingVariable = new MappingVariable();
            OriginMappingVariable = new MappingVariable();
        }

        public IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        [ParameterBind("Iec61850Variable")]
        [MappingVariableAccessProvider]
        public MappingVariable Iec61850MappingVariable { get; private set; }

        [ParameterBind("OriginVariable")]
        [MappingVariableAccessProvider]
        public MappingVariable OriginMappingVariable { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            Iec61850MappingVariable.SetMetaObject(metaObject);
            OriginMappingVariable.SetMetaObject(metaObject);
        }
    }
}
