/*
 * Queries an online device with one tagged service request and turns each container tag in the
 * reply into a NetworkAdapter. GetAdapters connects, runs the request, and reads the MAC, name and
 * description from each container's data tags. It numbers the adapters in reply order and then
 * disconnects. NetworkAdapter is a plain record whose ToString shows the MAC text.
 */
using System;
using System.Collections;
using System.Text;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.IEC61850Editor.ElreVia
{
    class CNetworkAdapter
    {
        internal enum CommandGroup : ushort
        {
            EtherCAT = 7,
        }
        internal enum EtcCommands : ushort
        {
            GetMasterDeviceAddr = 119,
        }

        public static readonly UInt32 TAG_ETC_MASTERLIST = 129;
        public static readonly UInt32 TAG_ETC_MASTERNAME = 2;
        public static readonly UInt32 TAG_ETC_MASTERDESC = 3;
        public static readonly UInt32 TAG_ETC_MASTERMAC = 4;

        /// <summary>
        /// Returns null when Connect leaves the device unconnected, and an empty array when the
        /// reply holds no container tags. Disconnect is reached only on the connected path.
        /// </summary>
        public static NetworkAdapter[] GetAdapters(IOnlineDevice dev)
        {
            // Indices start at 1 and rise by one per container tag, so the third adapter in the
            // reply gets nMasterIndex 3.
            int nIndex = 1;

            dev.Connect();

            if (dev.IsConnected == true)
            {
                ITaggedServiceWriter service = dev.CreateService((uint)CommandGroup.EtherCAT, (ushort)EtcCommands.GetMasterDeviceAddr);
                IServiceReader loadReply = dev.ExecuteService(service);

                var networkAdapterList = new ArrayList();
                foreach (IServiceTagReader item in loadReply)
                {
                    // Each top-level non-data tag is one adapter record; top-level data tags are
                    // skipped.
                    if (!item.IsDataTag)
                    {
                        var oMac = new Validation.MacAddress();
                        var networkAdapter = new NetworkAdapter();

                        // Nested containers are skipped. A tag id that matches none of the cases
                        // leaves its field null, so an adapter may lack a name or MAC.
                        foreach (IServiceTagReader item2 in item)
                        {
                            if (!item2.IsDataTag)
                                continue;

                            if (item2.TagId == TAG_ETC_MASTERMAC)
                            {
                                // Six bytes are passed through MacAddress, so the text form and
                                // the byte form come from the same value.
                                byte[] bytes = item2.ReadBytes(6);
                                oMac.SetMacAddress(bytes);
                                networkAdapter.stMacAddress = oMac.GetMacAddress();
                                networkAdapter.aMACAdr = oMac.GetMacAddressByte();
                            }
                            else if (item2.TagId == TAG_ETC_MASTERNAME)
                            {
                                networkAdapter.stName = item2.ReadString(Encoding.ASCII);
                            }
                            else if (item2.TagId == TAG_ETC_MASTERDESC)
                            {
                                networkAdapter.stDescription = item2.ReadString(Encoding.ASCII);
                            }

                        }
                        networkAdapter.nMasterIndex = nIndex++;
                        networkAdapterList.Add(networkAdapter);
                    }
                }


                // Copies the untyped ArrayList into a typed array, keeping reply order.
                NetworkAdapter[] adapters = new NetworkAdapter[networkAdapterList.Count];
                for (int i = 0; i < networkAdapterList.Count; i++)
                {
                    adapters[i] = (NetworkAdapter)networkAdapterList[i];
                }

                dev.Disconnect();
                return adapters;
            }

            return null;
        }
    }

    public class NetworkAdapter
    {
        public string stName;
        public string stDescription;
        public string stMacAddress;
        public int nMasterIndex;

        public byte[] aMACAdr;

        /// <summary>
        /// Returns null when the reply carried no MAC tag for this adapter.
        /// </summary>
        public override string ToString()
        {
            return this.stMacAddress;
        }
    }
}
