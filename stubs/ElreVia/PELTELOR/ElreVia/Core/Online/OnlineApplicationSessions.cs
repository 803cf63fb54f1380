// Stand-in of the host (IDE core): IOnlineApplication.ApplicationSessionId as an extension member (the interface has implementers in the repository without it).
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The session id the controller gave the login of an application (0 for an application of no stand-in login).</summary>
    public static class OnlineApplicationSessions
    {
        extension(IOnlineApplication application)
        {
            public uint ApplicationSessionId
            {
                get { return (application as OnlineApplication)?.SessionId ?? 0U; }
            }
        }
    }
}
