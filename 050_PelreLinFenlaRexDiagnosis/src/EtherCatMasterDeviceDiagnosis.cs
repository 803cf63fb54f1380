/*
 * Registers a diagnosis for the EtherCAT master device type with no module ID, so
 * DiagnosisBuilder's plain type key selects it. The only change from DiagnosisBase is that it
 * always reports the smallest possible sort index.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;


namespace PelreLin.FenlaRex.Diagnosis
{
    [DeviceType(deviceType: ETHERCAT_MASTER_DEVICE_TYPE, moduleId: null)]
    class EtherCatMasterDeviceDiagnosis : DiagnosisBase
    {
        const int ETHERCAT_MASTER_DEVICE_TYPE = (int)PelreLin.FenlaRex.Core.CmpDeviceType.DeviceType.EthercatMaster;

        public EtherCatMasterDeviceDiagnosis(IDeviceObject deviceObject, IParameter2 parameter,
            IConnector connector = null,
            PELTELOR.ElreVia.Core.Objects.IObjectManager10 objMgr = null,
            PelreLin.FenlaRex.Core.Utilities.IDeviceTypeTranslater devTypeTranslater = null)
            : base(deviceObject, parameter, connector, objMgr, devTypeTranslater)
        {
        }

        public override bool GetSortIndex(out int index)
        {
            // int.MinValue is below any other int, so any order by sort index puts the master
            // before every other device.
            index = int.MinValue;
            return true;
        }
    }
}
