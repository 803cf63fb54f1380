// Stand-in of the host (IDE core) type LoginServiceFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>What a login through the login service does besides logging in.</summary>
    [Flags]
    public enum LoginServiceFlags
    {
        None = 0,
        LoginDownload = 0x1,
        CreateBootApplication = 0x2,
        StartInBkp = 0x4,
    }
}
