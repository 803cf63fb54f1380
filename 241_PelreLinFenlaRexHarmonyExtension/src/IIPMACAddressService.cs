/*
 * Declares the two lookups that `ShowIPMACAddressPatch` uses to read IP, MAC and firmware entries
 * for a device, either by gateway name and device address or from an online device.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;


namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    /// <summary>
    /// IIPMACAddressService 介面
    /// </summary>
    public interface IIPMACAddressService
    {
        bool TryGetIPMACAddress(string gatewayName, IDeviceAddress deviceAddress, out IList<IIPMACInfo> selectedIPMacList, out IOnlineDevice16 selectedOnlineDevice);
        bool TryGetIPMACAddress(IOnlineDevice23 selectedOnlineDevice, out IList<IIPMACInfo> selectedIPMacList, bool forceConnect);
    }
}
