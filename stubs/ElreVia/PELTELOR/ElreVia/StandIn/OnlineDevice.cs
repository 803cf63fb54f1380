// Stand-in of the host (IDE core) type OnlineDevice: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The online device of a device object in the stand-in host: there is no controller, so it never connects.</summary>
    internal class OnlineDevice : PELTELOR.ElreVia.OnlineManager.OnlineDevice, IOnlineDevice
    {
        readonly Guid _deviceObjectGuid;

        internal OnlineDevice(Guid deviceObjectGuid)
        {
            _deviceObjectGuid = deviceObjectGuid;
        }

        public bool IsConnected
        {
            get { return false; }
        }

        public void Connect()
        {
            throw new InvalidOperationException(string.Format("No controller is reachable for device {0}.", _deviceObjectGuid.ToString("B")));
        }

        public void Disconnect()
        {
        }

        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService)
        {
            return new TaggedServiceWriter(usServiceGroup, usService);
        }

        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
        {
            throw new InvalidOperationException("The device is not connected.");
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            throw new InvalidOperationException("The device is not connected.");
        }
    }
}
