/*
 * Declares access to a device's IP settings keyed by string, and to its online device address and
 * gateway, with each getter returning a success flag. IpMode lists Static, DHCP and BOOTP, with
 * Static as 0.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.AXDeviceConfig
{

    internal interface ICommunicationSettings
    {
        IDictionary<string, IpSettings> GetIpSettings();

        bool GetOnlineDeviceAddress(out IDeviceAddress deviceAddr);

        bool GetGateway(out IGateway gateway);
    }

    internal enum IpMode
    {
        Static = 0,
        DHCP,
        BOOTP,
    }

}
