/*
 * Extends the EtherCAT slave diagnosis with a CoE parameter for PDO reading. DiagnosisBuilder
 * creates it directly when ReadPdoConfigProvider marks the device, and sets ItemObject before use.
 * CreateOnlineVar builds the normal online variable, then attaches an OnlineCoEParameter. That
 * parameter combines the read info, the item object, the slave address from GetAddress and this
 * diagnosis's parameter.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Diagnosis
{
    class EtherCatSlaveDevicePDODiagnosis : EtherCatSlaveDeviceDiagnosis, IDiagnosis2
    {
        /// <summary>
        /// Set once in the constructor from the info passed in by DiagnosisBuilder.
        /// </summary>
        public ReadPDODeviceInfo ReadPDODeviceInfo { get; }

        public EtherCatSlaveDevicePDODiagnosis(IDeviceObject deviceObject, IParameter2 parameter,
            ReadPDODeviceInfo readPDODeviceInfo,
            IConnector connector = null,
            IObjectManager10 objMgr = null,
            IDeviceTypeTranslater devTypeTranslator = null)
            : base(deviceObject, parameter, connector, objMgr, devTypeTranslator)
        {
            // Replaces the category the base class sets.
            Category = "Ethercat:PDO";
            ReadPDODeviceInfo = readPDODeviceInfo;
        }

        public override IOnlineVariable CreateOnlineVar(IParameter2 parameter, out bool canWatch)
        {
            var ret = base.CreateOnlineVar(parameter, out canWatch);

            var ecatAddress = GetAddress();
            ushort address;
            // The address must parse as a ushort. For example, "1001" gives 1001, while an empty
            // string or a value above 65535 leaves the variable without a CoE parameter.
            if (string.IsNullOrWhiteSpace(ecatAddress) || !ushort.TryParse(ecatAddress, out address))
            {
                return ret;
            }

            // The node is checked again here, so the variable is returned without a CoE parameter
            // if the slave or its parent node is missing.
            var ecatSlaveNode = FindNode(this.ObjectGuid);
            if (ecatSlaveNode == null)
                return ret;

            if (ecatSlaveNode.ParentNode == null)
                return ret;


            // Uses ItemObject, which DiagnosisBuilder looked up from the object dictionary at the
            // PDO info's index and subindex.
            var coeParameter = new OnlineCoEParameter(ReadPDODeviceInfo, this.ItemObject,
                address, Parameter);
            
            ret.CoEParameter = coeParameter;

            return ret;
        }
    }
}
