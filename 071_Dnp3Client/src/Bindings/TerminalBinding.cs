/*
 * Holds the connection settings of a DNP3 terminal device: client IP address, port, link-layer
 * confirmation mode, confirmation timeout and retry count. SetDeviceBinding only stores the meta
 * object.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Verifiers;
using ImportExport.Attributes;

namespace Dnp3.Client.Bindings
{
    [DeviceBind("1026 8002", "1")]
    [ConnectorBind("Nexto.DNP3_TERMINAL")]
    [DeviceExportable("DnpClientTerminal")]
    public class TerminalBinding : IDeviceBinding
    {
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Uses parameter ids 2 and 3 for the address and port. OutstationBinding skips checking
        /// its own ids 2 and 3 when its parent is a TerminalBinding.
        /// </summary>
        [IPAddressVerifier(2)]
        [ParameterBind(2)]
        [PositionId(2)]
        [Exportable]
        public string ClientIPAddress { get; set; }
        [ParameterBind(3)]
        [PositionId(3)]
        [Exportable]
        public int Port { get; set; }
        [ParameterBind(6)]
        [PositionId(6)]
        [Exportable]
        public Dnp3ConfirmationMode LinkLayerConfirmationMode { get; set; }
        [ParameterBind(7)]
        [PositionId(7)]
        [Exportable]
        public long ConfirmTimeOut { get; set; }
        [ParameterBind(8)]
        [PositionId(8)]
        [Exportable]
        public int MaxRetries { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
