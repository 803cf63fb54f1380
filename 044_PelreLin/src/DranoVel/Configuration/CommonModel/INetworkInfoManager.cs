/*
 * Declares the network information collections, keyed by an int, and a check for whether a given
 * fieldbus type is supported.
 */
using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public interface INetworkInfoManager
    {
        Dictionary<int, NetworkInfoCollection> NetworkInfoCollectionDict { get; set; }
        bool IsSupportFieldbusType(FBusType fieldbusType);
    }
}
