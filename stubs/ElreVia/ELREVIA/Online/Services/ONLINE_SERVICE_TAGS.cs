// Stand-in of the host (IDE core) type ONLINE_SERVICE_TAGS: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.Online.Services
{
    /// <summary>
    /// Tags of the online services common to the service groups. Ids with bit 0x80 set hold other
    /// tags. OnlineResult (0xFF7F), CMD_OnlineAccess (65410), CMD_ObjVersion (15) and RPL_O3_RetFn (32)
    /// are the ids the parts give; the others are numbers the stand-in chose.
    /// </summary>
    public enum ONLINE_SERVICE_TAGS
    {
        CMD_ObjVersion = 15,
        RPL_O3_RetFn = 32,
        CMD1_CrypKeyName = 0x21,
        CMD_IdentifyStage = 0x22,
        RPL2_ServerID = 0x23,
        RPL2_Salt = 0x24,
        CMD_IdentifyIterations = 0x25,
        RPL3_Salt = 0x26,
        RPL3_Iterations = 0x27,
        RPL1_Name = 0x28,
        RPL_Name = 0x29,
        CMD_Name = 0x2A,
        CMD1_BinaryPasswordKey = 0x2B,
        CMD2_BinaryPasswordKey = 0x2C,
        CMD2_ClientProof = 0x2D,
        CMD_Password = 0x2E,
        CMD_Authentication = 0xA1,
        /// <summary>The result code of the service (a 16-bit ERROR).</summary>
        OnlineResult = 0xFF7F,
        CMD_OnlineAccess = 0xFF82
    }
}
