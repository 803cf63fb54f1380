using System;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    /// <summary>
    /// The PLCId and ProjectId bits form the low bits of the FailedMsgType and SucceedMsgType
    /// values.
    /// </summary>
    [Flags]
    public enum SetIdType : byte
    {
        [LocalizedDescription("PLC_ID_GROUP_NAME", typeof(Resource))]
        PLCId = 1,
        [LocalizedDescription("PROJECT_ID_GROUP_NAME", typeof(Resource))]
        ProjectId = 2,
        Verify = 4,
        // Written for this build (the callers name it): the verify dialog showing the current ID.
        DisplayCurrentId = 8
    }
}
