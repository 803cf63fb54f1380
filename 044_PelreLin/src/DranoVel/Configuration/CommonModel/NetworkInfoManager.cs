/*
 * Turns the communication section of a device description into per-port lists of fieldbus
 * settings, and answers whether a fieldbus type is supported. The constructor creates
 * NetworkInfoCollectionDict and fills it through SetDefaultValueFromDDF. That method skips USB and
 * keypad ports and items, parses each item's protocol into an FBusType, and lets SetStationInfo
 * fill in default station, address and serial settings. IsSupportFieldbusType searches that
 * dictionary first and then the raw communication data kept from parsing. Dispose releases the
 * collections and nulls both the dictionary and the parsed data, after which the support check
 * returns false.
 */
namespace PelreLin.DranoVel.Configuration.CommonModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.FenlaRex.Devices.Interface;
    using PelreLin.DranoVel.Product.DDF.Parser;


    public class NetworkInfoManager : INetworkInfoManager, IDisposable
    {
        private const string USB_NAME = "USB";
        private const string KEYPAD_NAME = "KEYPAD";

        /// <summary>
        /// Working collection, replaced with a new one for each port that SetDefaultValueFromDDF
        /// does not skip.
        /// </summary>
        private NetworkInfoCollection networkInfoCollection = null;
        /// <summary>
        /// Raw parsed communication data, kept so IsSupportFieldbusType can also search ports and
        /// items the dictionary leaves out.
        /// </summary>
        private CommunicationInfo communicationInfo = null;
        private bool disposedValue;
        /// <summary>
        /// Maps a port Id to that port's NetworkInfo entries; it holds only ports with at least one
        /// kept item.
        /// </summary>
        public Dictionary<int, NetworkInfoCollection> NetworkInfoCollectionDict { get; set; }

        public NetworkInfoManager(DeviceDescription ddf)
        {
            if (this.NetworkInfoCollectionDict == null)
            {
                this.NetworkInfoCollectionDict = new Dictionary<int, NetworkInfoCollection>();
                // Fills the new dictionary right away, so it is populated as soon as construction
                // ends.
                this.SetDefaultValueFromDDF(ddf);
            }
        }

        /// <summary>
        /// 从DDF读取并设置默认值
        /// </summary>
        private void SetDefaultValueFromDDF(DeviceDescription ddf)
        {
            // A missing description or parser leaves the dictionary empty and communicationInfo
            // null, so every support check then returns false.
            if (ddf == null || ddf.Parser == null) return;

            ddf.Parser.GetCommunicationInfo(ddf.CurrentVersion, out this.communicationInfo, LanguageType.en_us);

            if (this.communicationInfo != null)
            {
                foreach (var eachPort in communicationInfo?.Ports)
                {
                    // Port names are compared upper-cased, so "usb" or "Keypad" are skipped as
                    // well.
                    if (eachPort.Name.ToUpper() == USB_NAME || eachPort.Name.ToUpper() == KEYPAD_NAME) continue;
                    this.networkInfoCollection = new NetworkInfoCollection();
                    foreach (var eachPortItem in eachPort.PortItems)
                    {
                        // Items are filtered again by their own interface value, since a kept port
                        // can still list a USB or keypad item.
                        if (eachPortItem.Interface.Value.ToString().ToUpper() == USB_NAME || eachPortItem.Interface.Value.ToString().ToUpper() == KEYPAD_NAME) continue;
                        // Parses the protocol text case-insensitively; text that matches no
                        // FBusType member becomes FBusType.UnKnown.
                        FBusType fBusType = (FBusType)(Enum.TryParse(eachPortItem.Protocol.ToString(), true, out fBusType) ? (int)fBusType : (int)FBusType.UnKnown);

                        var eachNetworkInfo = new NetworkInfo()
                        {
                            InterfaceType = eachPortItem.Interface.Value,
                            FieldbusType = fBusType,
                            IsMaster = eachPortItem.DataExchangeMaster
                        };

                        // Station defaults come from the port's DefaultPortItem, not from the item
                        // being iterated, so all items of one port get the same defaults.
                        SetStationInfo(eachPort.DefaultPortItem, eachNetworkInfo);
                        this.networkInfoCollection.Add(eachNetworkInfo);
                    }

                    // Ports whose items were all filtered out get no entry; Dictionary.Add throws
                    // if two kept ports share an Id.
                    if (this.networkInfoCollection.Any())
                    {
                        this.NetworkInfoCollectionDict.Add(eachPort.Id, this.networkInfoCollection);
                    }
                }
            }
        }
                
        /// <summary>
        /// Fills station fields only for Modbus, EtherNetIP and ModbusTcp; entries of any other
        /// type keep their unset station values.
        /// </summary>
        private void SetStationInfo(PortItem portItem, NetworkInfo eachNetworkInfo) 
        { 
            bool isStationNumberNUll = portItem.DefaultStationNumber == null;
            // The serial text needs both baudrate and format, so a missing one of them triggers
            // the fallback.
            bool isFormatNull = portItem.DefaultBaudrate == null || portItem.DefaultFormat == null;
            const string DEFAULT_IP = "192.168.1.1";

            switch (eachNetworkInfo.FieldbusType)
            { 
                case FBusType.Modbus:
                    eachNetworkInfo.StationInfo = isStationNumberNUll ? string.Empty : portItem.DefaultStationNumber.ToString();
                    // For example, baudrate 9600, 8 data bits and a StopBits value of 1 give
                    // "9600, 8, <parity text>, 1"; stop bits are written as their numeric value,
                    // not their name.
                    eachNetworkInfo.StationSubInfo = isFormatNull ? "125k" :
                    $"{portItem.DefaultBaudrate}, {portItem.DefaultFormat.DataBits}, {portItem.DefaultFormat.Parity}, {((int)portItem.DefaultFormat.StopBits).ToString()}";
                    break; 
                case FBusType.EtherNetIP: 
                    eachNetworkInfo.StationInfo = isStationNumberNUll ? string.Empty : portItem.DefaultStationNumber.ToString(); 
                    // Falls back to DEFAULT_IP only when the description gives no IP number.
                    eachNetworkInfo.IPAddress = portItem.DefaultIPNumber ?? DEFAULT_IP; 
                    eachNetworkInfo.StationSubInfo = portItem.DefaultSubMask ?? string.Empty; 
                    break; 
                // ModbusTcp gets an address and subnet mask but no station number.
                case FBusType.ModbusTcp: 
                    eachNetworkInfo.IPAddress = portItem.DefaultIPNumber ?? DEFAULT_IP; 
                    eachNetworkInfo.StationSubInfo = portItem.DefaultSubMask ?? string.Empty; 
                    break; 
                default: 
                    break; 
            }
        }

        /// <summary>
        /// Searches in two stages: first the filtered dictionary, then, only if nothing matched,
        /// every item of the raw communication data.
        /// </summary>
        public bool IsSupportFieldbusType(FBusType fieldbusType)
        {
            bool result = false;

            if (this.NetworkInfoCollectionDict != null)
            {
                foreach (var eachNetworkCollection in this.NetworkInfoCollectionDict)
                {
                    var collection = eachNetworkCollection.Value;
                    if (collection != null)
                    {
                        foreach (var eachNetworkInfo in collection)
                        {
                            if (eachNetworkInfo.FieldbusType == fieldbusType)
                            {
                                result = true;
                                // Leaves only the inner loop; the outer loop keeps running, but
                                // result stays true.
                                break;
                            }
                        }
                    }
                }
            }

            // This stage ignores the USB and keypad filters, so a protocol seen only on those
            // ports still yields true.
            if (!result && communicationInfo != null)
            {
                foreach (var eachPort in communicationInfo.Ports)
                {
                    if (eachPort.PortItems.Count() != 0)
                    {
                        foreach (var eachPortItem in eachPort.PortItems)
                        {
                            FBusType fBusType = FBusType.UnKnown;
                            fBusType = (FBusType)(Enum.TryParse(eachPortItem.Protocol.ToString(), true, out fBusType) ? (int)fBusType : (int)FBusType.UnKnown);
                            if (fBusType == fieldbusType)
                            {
                                result = true;
                                break;
                            }
                        }
                    }

                    // Stops scanning further ports once any item matched.
                    if (result) break;
                }
            }

            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes later calls do nothing.
            if (!this.disposedValue)
            {
                if (this.NetworkInfoCollectionDict != null)
                {
                    foreach (var eachNetworkCollection in this.NetworkInfoCollectionDict)
                    {
                        // Values are never null here, because only non-empty collections were
                        // added.
                        eachNetworkCollection.Value.Dispose();
                    }

                    this.NetworkInfoCollectionDict.Clear();
                    this.NetworkInfoCollectionDict = null;
                }

                if (this.networkInfoCollection != null)
                {
                    this.networkInfoCollection.Dispose();
                    this.networkInfoCollection = null;
                }

                this.communicationInfo = null;
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
