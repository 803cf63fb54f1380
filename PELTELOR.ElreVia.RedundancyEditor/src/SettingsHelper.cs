// Written for this build: reads a controller's network adapters (for the EtherCAT NIC fields) through the redundancy service
// "read EtherCAT NIC setting": each MAC address tag of the reply (six 16-bit words, the layout the service handler uses for
// MAC addresses) is one adapter. A controller that does not answer has none.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Redundancy
{
    internal static class SettingsHelper
    {
        internal static NetworkAdapter[] GetAdapters(IOnlineDevice device)
        {
            var adapters = new List<NetworkAdapter>();
            if (device == null)
                return adapters.ToArray();
            bool bConnectedHere = false;
            try
            {
                if (!device.IsConnected)
                {
                    device.Connect();
                    bConnectedHere = true;
                }
                ITaggedServiceWriter writer = device.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeReadEthercatNICSetting);
                IServiceReader reply = device.ExecuteService(writer);
                IServiceTagEnumerator tags = reply.GetEnumerator();
                while (tags.MoveNext())
                {
                    IServiceTagReader tag = tags.Current;
                    if (tag.TagId != (int)RedundancyServiceTagIds.TagMacAddress)
                        continue;
                    var mac = new string[6];
                    for (int i = 0; i < 6; i++)
                        mac[i] = ((byte)tag.ReadUShort()).ToString("X2");
                    string stMac = string.Join("-", mac);
                    adapters.Add(new NetworkAdapter(stMac, string.Empty, stMac));
                }
            }
            catch (Exception)
            {
                // No adapters from a controller that can't be asked.
            }
            finally
            {
                if (bConnectedHere && device.IsConnected)
                    device.Disconnect();
            }
            return adapters.ToArray();
        }
    }
}
