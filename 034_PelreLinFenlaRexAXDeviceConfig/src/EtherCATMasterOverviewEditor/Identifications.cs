/*
 * Lists the EtherCAT identification modes an overview row can pick, each carrying a resource key
 * for its displayed text.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor
{
    public enum Identifications
    {
        /// <summary>
        /// Disabled is 0, so an unset Identification reads as Disabled.
        /// </summary>
        [LocalizedDescription("ECAT_IDENTIFICATIONS_NONE", typeof(Resource))]
        Disabled,
        [LocalizedDescription("ECAT_IDENTIFICATIONS_CONFIGURED_STATION_ALIAS", typeof(Resource))]
        StationAlias,
        [LocalizedDescription("ECAT_IDENTIFICATIONS_EXPLICIT_DEVICE_ID", typeof(Resource))]
        ExplicitDevice,
        [LocalizedDescription("ECAT_IDENTIFICATIONS_DATA_WORD", typeof(Resource))]
        DataWord
    }
}
