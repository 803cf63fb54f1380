/*
 * Device binding for the DNP3 client connector that exposes a master address parameter and a
 * diagnostic variable name. The name is stored in a MappingVariable created by the constructor,
 * and SetDeviceBinding hands the bound meta object to both this binding and that variable.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeBase.Debugging;
using CodeBase.DeviceBinding;
using CodeBase.Verifiers;
using ImportExport.Attributes;
using CodeBase.Mappings;

namespace Dnp3.Client.Bindings
{
    [DeviceBind("1026 8002", "")]
    [ConnectorBind("Nexto.DNP3_CLIENT")]
    [DeviceExportable("DnpClient")]
    public class Dnp3ClientBinding : IDeviceBinding, IDeviceDiagnostic
    {        
        [ParameterBind(0)]
        [PositionId(0)]
        [Exportable]
        public int AddressMaster { get; set; }
        /// <summary>
        /// Passes through to DiagnosticMappingVariable, which the constructor always creates, so
        /// reading or writing this never meets a null before SetDeviceBinding runs.
        /// </summary>
        public string DiagnosticVariable
        {
            get { return DiagnosticMappingVariable.VariableName; }
            set { DiagnosticMappingVariable.VariableName = value; }
        }
        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }

        public IMetaObject MetaObject { get; private set; }
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
        public Dnp3ClientBinding()
        {
            DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true);
        }
    }
}
