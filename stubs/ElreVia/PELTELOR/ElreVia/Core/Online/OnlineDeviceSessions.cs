// Stand-in of the host (IDE core) type OnlineDeviceSessions: a plain replacement so the parts compile and run; not the real host.
using System.Reflection;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// What a caller sets up on an online device before it connects (the identification expected, the encrypted
    /// connection, the user logged on), as extension members: the interfaces have implementers without them. A device
    /// that has the member itself is asked; else the value is kept beside the device.
    /// </summary>
    public static class OnlineDeviceSessions
    {
        sealed class Session
        {
            internal IDeviceIdentification Identification;
            internal bool TryEncrypted;
        }

        static readonly ConditionalWeakTable<object, Session> s_sessions = new ConditionalWeakTable<object, Session>();

        static object Get(object device, string stName)
        {
            return device?.GetType().GetProperty(stName, BindingFlags.Public | BindingFlags.Instance)?.GetValue(device);
        }

        /// <summary>The identification the device set up for the connection is expected to have (null: not set).</summary>
        public static IDeviceIdentification GetDeviceIdentification(object device)
        {
            Session session;
            return device != null && s_sessions.TryGetValue(device, out session) ? session.Identification : null;
        }

        extension(IOnlineDevice3 device)
        {
            /// <summary>Sets the identification the controller reached is expected to have.</summary>
            public void SetDeviceIdentification(IDeviceIdentification deviceIdentification)
            {
                s_sessions.GetOrCreateValue(device).Identification = deviceIdentification;
            }
        }

        extension(IOnlineDeviceSecurity device)
        {
            /// <summary>Whether the next connection tries an encrypted (TLS) channel.</summary>
            public bool TryEncryptedCommunication
            {
                get { Session session; return s_sessions.TryGetValue(device, out session) && session.TryEncrypted; }
                set { s_sessions.GetOrCreateValue(device).TryEncrypted = value; }
            }
        }

        extension(IOnlineDevice6 device)
        {
            /// <summary>The user logged on to the device (empty when none or not known).</summary>
            public string LoggedOnUsername => Get(device, "LoggedOnUsername") as string ?? string.Empty;

            /// <summary>The password of the user logged on (empty when none or not known).</summary>
            public string LoggedOnPassword => Get(device, "LoggedOnPassword") as string ?? string.Empty;
        }
    }
}
