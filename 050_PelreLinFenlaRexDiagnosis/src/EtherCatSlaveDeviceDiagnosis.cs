/*
 * Registers a diagnosis for the EtherCAT slave device type with no module ID. It reports the
 * slave's EtherCAT address as its address string. GetAddress finds the slave's project node and
 * treats the parent node as the master. It then asks the master's device object whether addresses
 * are auto-configured, and reads the slave address with that setting. Any missing node, failed
 * lookup or zero address yields an empty string.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;


namespace PelreLin.FenlaRex.Diagnosis
{
    [DeviceType(deviceType: ETHERCAT_SLAVE_DEVICE_TYPE, moduleId: null)]
    class EtherCatSlaveDeviceDiagnosis : DiagnosisBase
    {
        const int ETHERCAT_SLAVE_DEVICE_TYPE = (int)PelreLin.FenlaRex.Core.CmpDeviceType.DeviceType.EthercatSlave;

        public EtherCatSlaveDeviceDiagnosis(IDeviceObject deviceObject, IParameter2 parameter,
            IConnector connector = null,
            IObjectManager10 objMgr = null,
            PelreLin.FenlaRex.Core.Utilities.IDeviceTypeTranslater devTypeTranslater = null)
            : base(deviceObject, parameter, connector, objMgr, devTypeTranslater)
        {
        }

        public override string GetAddress()
        {
            // The lookup uses this diagnosis's ObjectGuid, so a slave missing from the project
            // tree has no address.
            var ecatSlaveNode = FindNode(this.ObjectGuid);
            if (ecatSlaveNode == null)
                return string.Empty;

            if (ecatSlaveNode.ParentNode == null)
                return string.Empty;

            // The parent node's object is treated as the EtherCAT master.
            var ecatMasterGuid = ecatSlaveNode.ParentNode.ObjectGuid;
            var deviceObj = ecatSlaveNode.GetObject() as IDeviceObject;

            IConnector connector;
            bool isAuto;
            // Supplies the connector and the auto-configuration flag that the address read below
            // needs; failure here means no address.
            if (!APEnvironment.DeviceObjectHelper.IsEtherCATAddressAutoConfig(APEnvironment.DeviceObjectHelper.GetDeviceObject(ecatMasterGuid),
                out connector,
                out isAuto))
            {
                return string.Empty;
            }

            uint ecatAddress;
            if (!APEnvironment.DeviceObjectHelper.GetEtherCATSlaveAddress(isAuto, connector, deviceObj, out ecatAddress))
            {
                return string.Empty;
            }

            // ecatAddress is unsigned, so this check only rejects 0.
            if (ecatAddress <= 0)
            {
                return string.Empty;
            }

            return ecatAddress.ToString();
        }
    }
}
