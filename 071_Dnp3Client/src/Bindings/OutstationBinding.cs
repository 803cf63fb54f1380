/*
 * Holds the parameters of an outstation device under the DNP3 client connector: its address and IP
 * endpoint, link timeouts and retries, polling periods, and a set of option flags that share one
 * parameter. AllowVerify decides which parameters are checked. IP address and port are skipped
 * when the parent device is a terminal, and the confirmation timeout and retry count are skipped
 * when confirmed frames are never sent. The parent check builds a DeviceAdapter on the fly and
 * needs MetaObject, so SetDeviceBinding must run before verification. The class-level overlap
 * verifier looks at the DnpIndex column of the mapping rows.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.DefaultAccessProviders;
using CodeBase.Mappings.Verifiers;
using CodeBase.Verifiers;
using ImportExport.Attributes;

namespace Dnp3.Client.Bindings
{
    [DeviceBind("1026 8002", "0")]
    [ConnectorBind("Nexto.DNP3_CLIENT", PELTELOR.ElreVia.DeviceObject.ConnectorRole.Child)]
    [DeviceExportable("DnpClientOutstation")]
    [OverlapIndexVerifier(10002, OutstationMappingBinding.DnpIndexOffSet, typeof(OutstationMappingBinding))]
    public class OutstationBinding : IDeviceBinding, IAllowVerifier
    {
        /// <summary>
        /// Parameter ids of MaximumRetries (8) and ConfirmationTimeout (7), which AllowVerify
        /// checks only while SendsConfirmedUserDataFrames is not Never.
        /// </summary>
        private readonly long[] _parametersDependentsOfConfirmationMode = new long[]
        {
            8,
            7,
        };
        /// <summary>
        /// Parameter ids of IPAddress (2) and TcpPort (3), which AllowVerify skips when the parent
        /// device binding is a TerminalBinding.
        /// </summary>
        private readonly long[] _parametersDependentsOfParent = new long[]
        {
            2,
            3,
        };

        public IMetaObject MetaObject { get; private set; }

        [ParameterBind(1, 0)]
        [PositionId(1)]
        [Exportable]
        public int AddressOutstation { get; set; }
        [ParameterBind(2, 0)]
        [PositionId(2)]
        [IPAddressVerifier(2)]
        [IPAddressAccessProvider]
        [Exportable]
        public string IPAddress { get; set; }
        [ParameterBind(3, 0)]
        [PositionId(3)]
        [Exportable]
        public int TcpPort { get; set; }
        [ParameterBind(5, 0)]
        [PositionId(5)]
        [Exportable]
        public long KeepAlive { get; set; }
        [ParameterBind(6, 0)]
        [PositionId(6)]
        [Exportable]
        public Dnp3ConfirmationMode SendsConfirmedUserDataFrames { get; set; }
        [ParameterBind(7, 0)]
        [PositionId(7)]
        [Exportable]
        public long ConfirmationTimeout { get; set; }
        [ParameterBind(9, 0)]
        [PositionId(9)]
        [Exportable]
        public long ConnenctionTimeout { get; set; }
        [ParameterBind(8, 0)]
        [PositionId(8)]
        [Exportable]
        public int MaximumRetries { get; set; }
        [ParameterBind(100, 1)]
        [PositionId(100)]
        [Exportable]
        public long TimeOutToWaitingForCompleteApplicationLayerResponse { get; set; }
        [ParameterBind(106, 1)]
        [PositionId(106)]
        [Exportable]
        public long SelectCommandTimeOut { get; set; }
        [ParameterBind(107, 1)]
        [PositionId(107)]
        [Exportable]
        public bool EnableEventDetectionWhenLostCommunication { get; set; }
        [ParameterBind(101, 1)]
        [PositionId(101)]
        [Exportable]
        public long IntegrityPolling { get; set; }
        [ParameterBind(102, 1)]
        [PositionId(102)]
        [Exportable]
        public long Class1 { get; set; }
        [ParameterBind(103, 1)]
        [PositionId(103)]
        [Exportable]
        public long Class2 { get; set; }
        [ParameterBind(104, 1)]
        [PositionId(104)]
        [Exportable]
        public long Class3 { get; set; }
        /// <summary>
        /// This flag and the following eight all bind parameter 105 and position 105. Each carries
        /// a distinct power-of-two MaskedAccessProvider value (2, 4, 8, 16, 128, 256, 512, 2048,
        /// 8192), so no two flags share a mask.
        /// </summary>
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(2)]
        [Exportable]
        public bool ExecuteIntegrityPollingWhenDeviceRestart { get; set; }

        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(4)]
        [Exportable]
        public bool ExecuteIntegrityPollingWhenLocalIINBitGoesToZero { get; set; }
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(8)]
        [Exportable]
        public bool ExecuteIntegrityPollingWhenDeviceTimeout { get; set; }
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(16)]
        [Exportable]
        public bool ExecuteIntegrityPollingOnEventBufferOverflow { get; set; }
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(128)]
        [Exportable]
        public bool ExecuteClassOneTwoOrThreePollingWhenRequestedByDevice { get; set; }
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(256)]
        [Exportable]
        public bool EnableUnsolicitedMessagesWhenDeviceStarting { get; set; }
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(512)]
        [Exportable]
        public bool DisableUnsolicitedMessagesWhenOnConnectionWithDevice { get; set; }
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(2048)]
        [Exportable]
        public bool ExecuteSynchronizationWhenRequestByDevice { get; set; }
        [ParameterBind(105, 1)]
        [PositionId(105)]
        [MaskedAccessProvider(8192)]
        [Exportable]
        public bool ExecuteIntegrityPollingWhenDeviceBecomesOnline { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        /// <summary>
        /// Returns false to skip verification of a property. Properties without a parameter id, and
        /// ids outside both arrays, are always verified. The parent list is tested first, but the
        /// two arrays share no id, so the order does not change the result. Example: with
        /// SendsConfirmedUserDataFrames set to Never, a property with id 7 returns false, while id
        /// 2 still depends on the parent.
        /// </summary>
        public bool AllowVerify(PropertyDescription propertyDescription)
        {
            if (propertyDescription.ParameterId.HasValue)
            {
                if (_parametersDependentsOfParent.Contains(propertyDescription.ParameterId.Value))
                {
                    {
                        return !VerifyParentIsTerminal();
                    }
                }
                else if (_parametersDependentsOfConfirmationMode.Contains(propertyDescription.ParameterId.Value))
                {
                    return SendsConfirmedUserDataFrames != Dnp3ConfirmationMode.Never;
                }
            }
            return true;
        }

        /// <summary>
        /// Registers the two binding types the parent may be, loads the bindings of the parent
        /// object, and tests the first one. A parent with no loadable binding makes First throw,
        /// and a null MetaObject throws before anything is loaded.
        /// </summary>
        internal bool VerifyParentIsTerminal()
        {
            DeviceAdapter deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(typeof(TerminalBinding));
            deviceAdapter.AddDeviceBindType(typeof(Dnp3ClientBinding));

            var binding = deviceAdapter.LoadDevices(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid).First();
            if (binding is TerminalBinding)
            {
                return true;
            }
            return false;
        }
    }
}
