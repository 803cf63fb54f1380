// Stand-in of the host (IDE core) type OnlineDeviceServiceWriterExtensions: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// Sending a request that is not a tagged one (138's browser posts whole requests). An extension member: the
    /// interface has implementers (test controllers) that take tagged requests only.
    /// </summary>
    public static class OnlineDeviceServiceWriterExtensions
    {
        /// <summary>
        /// Sends the request: a tagged request goes to the device as such; the stand-in's devices take no other kind,
        /// so any other is refused.
        /// </summary>
        public static IAsyncResult BeginExecuteService(this IOnlineDevice device, IServiceWriter service, AsyncCallback callback, object asyncState)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (service == null)
                throw new ArgumentNullException("service");
            var tagged = service as ITaggedServiceWriter;
            if (tagged != null)
                return device.BeginExecuteService(tagged, callback, asyncState);
            throw new NotSupportedException(string.Format("The device takes tagged requests only, not a {0}.", service.GetType().Name));
        }
    }
}
