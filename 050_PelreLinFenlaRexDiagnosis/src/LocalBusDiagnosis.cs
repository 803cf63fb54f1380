/*
 * Registers a diagnosis for device type 40000 with no module ID. Its position text is the sort
 * index from GetSortIndex, and it uses DiagnosisBase behaviour for everything else.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis
{
    [DeviceType(deviceType: 40000, moduleId: null)]
    class LocalBusDiagnosis : DiagnosisBase
    {
        public LocalBusDiagnosis(IDeviceObject deviceObject, IParameter2 parameter,
                IConnector connector = null,
                PELTELOR.ElreVia.Core.Objects.IObjectManager10 objMgr = null,
                PelreLin.FenlaRex.Core.Utilities.IDeviceTypeTranslater devTypeTranslater = null)
            : base(deviceObject, parameter, connector, objMgr, devTypeTranslater)
        {
        }

        public override string GetPosition()
        {
            int sortIndex;
            // For example, a sort index of 3 gives the position "3". When GetSortIndex returns
            // false, the position is an empty string.
            if (GetSortIndex(out sortIndex))
            {
                return sortIndex.ToString();
            }

            return string.Empty;
        }
    }
}
