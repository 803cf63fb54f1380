// Stand-in of the host (IDE core) type OnlineDeviceLoginEvents: a plain replacement so the parts compile and run; not the real host.
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// The login and logout events of an online device as parts subscribe to them on IOnlineDevice (047's I/O editor;
    /// the tests' controllers implement IOnlineDevice without them). Extension properties of the handler type, so that
    /// "+=" and "-=" keep the handlers of each device; the stand-in host logs no device in or out: they are never raised.
    /// A device typed IOnlineDevice5 has its own AfterDeviceLogout.
    /// </summary>
    public static class OnlineDeviceLoginEvents
    {
        sealed class Handlers
        {
            internal OnlineEventHandler Login;
            internal OnlineEventHandler Logout;
        }

        static readonly ConditionalWeakTable<IOnlineDevice, Handlers> s_handlers = new ConditionalWeakTable<IOnlineDevice, Handlers>();

        extension(IOnlineDevice device)
        {
            public OnlineEventHandler AfterDeviceLogin
            {
                get { return s_handlers.GetOrCreateValue(device).Login; }
                set { s_handlers.GetOrCreateValue(device).Login = value; }
            }

            public OnlineEventHandler AfterDeviceLogout
            {
                get { return s_handlers.GetOrCreateValue(device).Logout; }
                set { s_handlers.GetOrCreateValue(device).Logout = value; }
            }
        }
    }
}
