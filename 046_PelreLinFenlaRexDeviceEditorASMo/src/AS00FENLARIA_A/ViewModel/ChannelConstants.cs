/*
 * Shared limits and identifiers for channel configuration: the channel count, the device address
 * bound, and the start IDs and local address blocks used to map exchange items for two function
 * cards.
 */
namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel
{
    public static class ChannelConstants
    {
        public static readonly uint MAX_CHANNELS = 32;

        public static readonly uint STANDARD_MAX_DEVICE_ADDRESS = 0x010000;

        #region Variable Mapping LCC

        public static readonly uint PARAM_EXCHAGE_ITEM_START_ID = 10003;
        /// <summary>
        /// Each card gets a read block and a write block 0x100 apart: card 0 reads at 0x000 and
        /// writes at 0x100, and card 1 reads at 0x200 and writes at 0x300.
        /// </summary>
        public static readonly uint FUNCCARD_0_READ_LOCAL_START_ADDRESS = 0x000;
        public static readonly uint FUNCCARD_0_WRITE_LOCAL_START_ADDRESS = 0x100;
        public static readonly uint FUNCCARD_1_READ_LOCAL_START_ADDRESS = 0x200;
        public static readonly uint FUNCCARD_1_WRITE_LOCAL_START_ADDRESS = 0x300;

        public static readonly int PARAM_REMOTE_DEV_SUPPORT_START_ID = 61000;
        public static readonly string PARAM_NAME_EXCHANGE_ITEM = "Item";
        #endregion

    }
}
