// Stand-in of the host (IDE core) members IOnlineManager.CreateOnlineDevice(Guid) and (gateway, address), as extension members (IOnlineManager has implementers without it): a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public static class OnlineManagerDevices
    {
        extension(IOnlineManager onlineManager)
        {
            /// <summary>
            /// The online device of the device object (the controller it is connected to). The stand-in keeps one
            /// online device per device object: the one attached to it, or else one that reaches no controller.
            /// </summary>
            public IOnlineDevice CreateOnlineDevice(Guid deviceObjectGuid)
            {
                return onlineManager.GetOnlineDevice(deviceObjectGuid);
            }

            /// <summary>A (temporary) online device for the device at the address behind the gateway (see IOnlineManager14).</summary>
            public IOnlineDevice CreateOnlineDevice(string stGateway, IDeviceAddress address)
            {
                var onlineManager14 = onlineManager as IOnlineManager14;
                if (onlineManager14 == null)
                    throw new NotSupportedException("The online manager creates no devices by address.");
                return onlineManager14.CreateOnlineDevice(stGateway, address, null, true);
            }
        }
    }
}
