/*
 * Data holders that ServiceFinished reads to build FDT responses; it tells them apart by type and
 * by byServiceType, responding to codes 7 and 9 for the master services and 1, 3 and 5 for
 * ProfibusService, while the master classes default to 6 and 8.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    public class ProfibusMasterServiceDPV0
    {
        public byte ProfibusMasterState = 0;
        public byte byServiceType = 6;
    }

    public class ProfibusMasterServiceDPV1
    {
       public byte byBusAddress = 0;

        public byte byApi = 0;

        public byte[] abyErrorCode = null;
        public byte byServiceType = 8;

    }

    public class ProfibusService
    {
        public byte byServiceType = 0;

        public byte byBusAddress = 0;

        public byte byApi = 0;

        public byte bySlot = 0;

        public byte byIndex = 0;

        public byte[] abyErrorCode = null;

        public ushort uiCompleteDataSize = 0;
 
        public ushort uiPacketOffset = 0;

        public byte byPacketSize = 0;

        public byte[] abyData = null;
    }
}
