// Stand-in of the host (IDE core) type ERROR: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.Online.Services
{
    /// <summary>
    /// Result codes of the controller's online services. The codes that other parts give (0, 1, 2,
    /// 0x000A, 0x0301) are theirs; the others are numbers the stand-in chose.
    /// </summary>
    public enum ERROR : ushort
    {
        NoError = 0x0000,
        Failed = 0x0001,
        Parameter = 0x0002,
        Pending = 0x000A,
        InvalidMode = 0x0010,
        NoObject = 0x0011,
        Duplicate = 0x0012,
        OperationDenied = 0x0013,
        NoAccessRights = 0x0014,
        NotSupported = 0x0015,
        SecurityChecksFailed = 0x0016,
        L7UnknownCmdGrp = 0x0301
    }
}
