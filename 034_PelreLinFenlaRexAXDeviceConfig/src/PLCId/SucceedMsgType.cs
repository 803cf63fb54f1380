/*
 * Byte codes and resource keys for PLC ID and project ID success messages.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    /// <summary>
    /// Each value is a SucceedType bit ORed with SetIdType bits, e.g. ProjectIdSet 6 = 4 | 2 and
    /// PlcIdProjectIdCleard 11 = 8 | 3.
    /// </summary>
    public enum SucceedMsgType : byte
    {
        [LocalizedDescription("PROJECT_ID_SET_SUCCEED", typeof(Resource))]
        ProjectIdSet = 6,
        [LocalizedDescription("PROJECT_ID_SET_CLEARED", typeof(Resource))]
        ProjectIdCleard = 10,
        [LocalizedDescription("PLC_ID_SET_SUCCEED", typeof(Resource))]
        PLCIdSet = 5,
        [LocalizedDescription("PLC_ID_SET_CLEARED", typeof(Resource))]
        PLCIdCleard = 9,
        [LocalizedDescription("PLC_PROJECT_ID_SET_SUCCEED", typeof(Resource))]
        PlcIdProjectIdSet = 7,
        [LocalizedDescription("PLC_PROJECT_ID_SET_CLEARED", typeof(Resource))]
        PlcIdProjectIdCleard = 11,
    }
}
