// Stand-in of the host (IDE core) type OnlineDeviceServices: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// Members of IOnlineDevice as the parts call them. IOnlineDevice has implementers in the
    /// repository without them (a test's controller), so they are extension members that work on any
    /// online device through its own members.
    /// </summary>
    public static class OnlineDeviceServices
    {
        /// <summary>A request of the service group and command (each within 16 bits).</summary>
        public static ITaggedServiceWriter CreateService(this IOnlineDevice device, long lServiceGroup, int nService)
        {
            if (lServiceGroup < 0 || lServiceGroup > ushort.MaxValue)
                throw new ArgumentOutOfRangeException("lServiceGroup");
            if (nService < 0 || nService > ushort.MaxValue)
                throw new ArgumentOutOfRangeException("nService");
            return device.CreateService((ushort)lServiceGroup, (ushort)nService);
        }

        /// <summary>
        /// A request of the command group and command with a session key. The group may carry a vendor id in its
        /// upper 16 bits; the stand-in's requests have a 16-bit group and no session, so the request is made
        /// with the group's lower 16 bits (the vendor id and the key are not sent).
        /// </summary>
        public static ITaggedServiceWriter CreateService(this IOnlineDevice device, long lCommandGroup, int nService, int nSessionKey)
        {
            if (lCommandGroup < 0 || lCommandGroup > uint.MaxValue)
                throw new ArgumentOutOfRangeException("lCommandGroup");
            return device.CreateService(lCommandGroup & 0xFFFF, nService);
        }

        /// <summary>Executes the request and waits for the reply.</summary>
        public static IServiceReader ExecuteService(this IOnlineDevice device, ITaggedServiceWriter service)
        {
            IAsyncResult result = device.BeginExecuteService(service, null, null);
            if (!result.IsCompleted)
                result.AsyncWaitHandle.WaitOne();
            return device.EndExecuteService(result);
        }
    }
}
