// Stand-in of the host (IDE core) type OnlineDeviceSharedConnections: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// Members of <see cref="IOnlineDevice9"/> as 247 and 261 call them (the shared connection and the PLC shell). The
    /// interface has implementers in the repository without them (tests' doubles), so they are extension members (in the
    /// root namespace, so that every caller below it sees them): a device that is an <see cref="IOnlineDevice3"/> shares
    /// its connection by token, a plain one connects and disconnects; the shell is that of an
    /// <see cref="IOnlineDevice16"/>, another device has none.
    /// </summary>
    public static class OnlineDeviceSharedConnections
    {
        extension(IOnlineDevice9 device)
        {
            public void SharedConnect(object token)
            {
                if (device is IOnlineDevice3 shared)
                    shared.SharedConnect(token);
                else if (!device.IsConnected)
                    device.Connect();
            }

            public void SharedDisconnect(object token)
            {
                if (device is IOnlineDevice3 shared)
                    shared.SharedDisconnect(token);
                else
                    device.Disconnect();
            }

            public IPLCShellServiceHandler CreatePLCShellServiceHandler()
            {
                var shellDevice = device as IOnlineDevice16;
                if (shellDevice == null)
                    throw new NotSupportedException("The device offers no PLC shell.");
                return shellDevice.CreatePLCShellServiceHandler();
            }
        }
    }
}
