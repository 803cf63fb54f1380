/*
 * Reads and writes a PLC's IP settings per port: mode, address, mask, gateway, DNS and interface
 * enable. Each one is a device parameter looked up by name through DDFWrapper, which subclasses
 * must set before any getter or setter runs. Getters read a string from the current device object
 * and parse it. Per-port reads and writes pass the key pairs returned by the GetIdKeyPairInfo and
 * GetPathKeyPairInfo hooks. Setters format the value and write it through SetValue, which turns
 * exceptions into false and saves the object only when an editor is given. Addresses are stored as
 * bracketed comma-separated text, such as "[192,168,1,10]".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    /// <summary>
    /// A set of port indexes. When EnableSwitch is true, only the first entry of Ports stands for
    /// the whole group in GetIPSettings. GetIPSettings requires Ports to be non-null.
    /// </summary>
    internal class Group
    {
        protected internal bool _enableSwitch = false;
        protected internal List<int> _ports;

        public bool EnableSwitch {
            get {
                return _enableSwitch;
            }

            set {
                _enableSwitch = value;
            }
        }

        public List<int> Ports {
            get {
                return _ports;
            }
        }
    }

    internal abstract class PLCIPSettingsHelper : IPLCIPSettingsHelper
    {
        /// <summary>
        /// Filled from GetIpModes on the first read of IPModeItems and cached after that.
        /// </summary>
        private Dictionary<IPSettingMode, string> _ipModeItems;
        /// <summary>
        /// The device every getter reads from. UpdateDeviceObject replaces it, while setters use
        /// the device object passed to them.
        /// </summary>
        private IDeviceObject _deviceObject;
        protected const string PORT_INDEX_NAME = "portIndex";
        protected const int IP_ADDR_BYTE_LENGTH = 4;

        public Dictionary<IPSettingMode, string> IPModeItems {
            get {
                return _ipModeItems ?? (_ipModeItems = GetIpModes());
            }
        }

        public static IPLCIPSettingsConfigData ConfigData => IPSettingConfigDataProvider.Instance.ConfigData;
               
        protected EIPDDFWrapper DDFWrapper { get; set; }
        protected IObjectManager20 ObjectManager
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        protected IDeviceObject DevObject
        {
            get
            {
                return _deviceObject;
            }
        }

        protected PLCIPSettingsHelper(IDeviceObject devObject)
        {
            _deviceObject = devObject;
        }

        public void UpdateDeviceObject(IDeviceObject devObj)
        {
            _deviceObject = devObj;
        }

        /// <summary>
        /// False when the parameter is missing or unreadable, or when its text is not a boolean
        /// that bool.TryParse accepts, such as "True" or "false".
        /// </summary>
        public virtual bool SharedDNS {
            get {
                var param = DDFWrapper.GetParameter(DDFWrapper.ShareGatewayDNS);
                if (param == null) {
                    return false;
                }

                string value;
                if (!param.GetValue(DevObject, out value)) {
                    return false;
                }

                bool result;
                if (!bool.TryParse(value, out result)) {
                    return false;
                }

                return result;
            }
        }
                
        public bool IsSupportController(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
        {
            return this.DDFWrapper.IsMatchedDevice(deviceId);
        }

        public bool AreConvertableDevices(PELTELOR.ElreVia.Core.Device.IDeviceIdentification oldDeviceId, PELTELOR.ElreVia.Core.Device.IDeviceIdentification newDeviceId)
        {
            // Both ids must be recognised by the same wrapper, so conversion is allowed only
            // within the devices this helper supports.
            return this.DDFWrapper.IsMatchedDevice(oldDeviceId) && this.DDFWrapper.IsMatchedDevice(newDeviceId);
        }

        /// <summary>
        /// Index i of ipSettings is port i + 1. Example: one switched group with Ports {1,2} and
        /// three settings. Port 1 is the display port and is added. Port 2 is in the group but
        /// hidden. Port 3 belongs to no group and is dropped. The result holds one setting.
        /// </summary>
        public virtual List<IPSetting> GetIPSettings(IList<IPSetting> ipSettings)
        {
            var result = new List<IPSetting>();
            var groups = this.GetGroups();
            // With no groups, every setting is returned in its original order.
            if(groups.Count <= 0) {
                foreach(var ipSetting in ipSettings) {
                    result.Add(ipSetting);
                }
            }

            // Groups are processed in order, so a port listed in two groups is added twice.
            foreach(var group in groups) {
                for(int i = 0; i < ipSettings.Count; i++) {
                    int portIndex = i + 1;
                    bool validIndex = group.Ports.Any(port => port == portIndex);
                    if(validIndex) {
                        bool isPortSwitch = group.EnableSwitch;
                        bool isDisplayPort = group.Ports[0] == portIndex;
                        if((!isPortSwitch) || isDisplayPort) {
                            result.Add(ipSettings[i]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Fields are filled in order, and the method stops at the first failed read, leaving the
        /// fields already written in place.
        /// </summary>
        public virtual bool GetIPSetting(int portIndex, ref IPSetting ipSetting)
        {
            if (!TryGetIPSettingMode(portIndex, out int ipMode)) {
                return false;
            }
            // The integer is cast without a range check, so an undefined number becomes an unnamed
            // IPSettingMode value.
            ipSetting._mode = (IPSettingMode)ipMode;

            if (!TryGetIPAddress(portIndex, out ipSetting._ipAddress)) {
                return false;
            }

            if (!TryGetSubnetMask(portIndex, out ipSetting._subnetMask)) {
                return false;
            }

            // The result is ignored, so a missing gateway does not fail the read. The field then
            // holds the fresh four-byte array that the getter assigns.
            TryGetDefaultGateway(portIndex, out ipSetting._defaultGateway);
            return true;
        }
        
        public virtual bool TryGetInterfaces(out IList<string> interfaces)
        {
            interfaces = new List<string>();
            if (!TryGetPortCount(out int portCount))     {
                return false;
            }

            return TryGetInterfaces(portCount, out interfaces);
        }

        /// <summary>
        /// Ports are numbered from 1 to portCount. The first port without a name makes the method
        /// return false, and the list keeps the names gathered before it.
        /// </summary>
        public virtual bool TryGetInterfaces(int portCount, out IList<string> interfaces)
        {
            interfaces = new List<string>() ;
            for (int i = 1; i <= portCount; i++) {
                if (!GetInterfaceName(i, out string interfaceName)){
                    return false;
                }
                interfaces.Add(interfaceName);
            }

            return true;
        }

        /// <summary>
        /// The default has no groups, which makes GetIPSettings return every setting.
        /// </summary>
        public virtual IList<Group> GetGroups()
        {
            return new List<Group>();
        }

        public virtual bool IsValid(IList<Group> groups, int portIndex)
        {
            return false;
        }

        public abstract bool GetInterfaceName(int portIndex, out string interfaceName);

        /// <summary>
        /// Yields -1 when the parameter is missing or unreadable. When the text does not parse,
        /// int.TryParse leaves it at 0. The text "4" gives 4.
        /// </summary>
        public virtual bool TryGetPortCount(out int portCount)
        {
            portCount = -1;

            var param = DDFWrapper.GetParameter(DDFWrapper.PortCountParamName);
            if (param == null) {
                return false;
            }

            string value;
            if (!param.GetValue(DevObject, out value)) {
                return false;
            }

            return int.TryParse(value, out portCount);
        }
        
        public virtual bool TryGetIPSettingMode(int portIndex, out int ipMode)
        {
            // -1 marks a missing parameter, while unparsable text leaves 0 through int.TryParse.
            ipMode = -1;
            if (!GetParamValue(DDFWrapper.IPModeParamName, portIndex, out string value)) {
                return false;
            }

            return int.TryParse(value, out ipMode);
        }        

        public virtual bool TryGetEnableGateway(int portIndex, out bool enableGateway)
        {
            enableGateway = false;
            if (!GetParamValue(DDFWrapper.GatewayDnsEnableParamName, portIndex, out string value)) {
                return false;
            }

            return bool.TryParse(value, out enableGateway);
        }

        /// <summary>
        /// A value that does not parse as an address makes IPAddress.Parse inside UnpackIP throw,
        /// and these getters do not catch it.
        /// </summary>
        public virtual bool TryGetIPAddress(int portIndex, out byte[] address)
        {
            address = new byte[IP_ADDR_BYTE_LENGTH];
            if (!GetParamValue(DDFWrapper.IPAddressParamName, portIndex, out string value))
            {
                return false;
            }

            address = UnpackIP(value);
            return true;
        }

        public virtual bool TryGetSubnetMask(int portIndex, out byte[] address)
        {
            address = new byte[IP_ADDR_BYTE_LENGTH];
            if (!GetParamValue(DDFWrapper.SubnetMaskParamName, portIndex, out string value)) {
                return false;
            }

            address = UnpackIP(value);
            return true;
        }

        public virtual bool TryGetDefaultGateway(int portIndex, out byte[] address)
        {
            address = new byte[IP_ADDR_BYTE_LENGTH];
            if (!GetParamValue(DDFWrapper.GatewayParamName, portIndex, out string value)) {
                return false;
            }

            address = UnpackIP(value);
            return true;
        }

        public virtual bool GetDNSAuto(int portIndex, out bool dnsAuto)
        {
            dnsAuto = false;
            if (!GetParamValue(DDFWrapper.DnsAutoParamName, portIndex, out string value)){
                return false;
            }

            return bool.TryParse(value, out dnsAuto);
        }

        public virtual bool GetPrefferedDNS(int portIndex, out byte[] address)
        {
            address = new byte[IP_ADDR_BYTE_LENGTH];
            if (!GetParamValue(DDFWrapper.PreferDnsParamName, portIndex, out string value)) {
                return false;
            }

            address = UnpackIP(value);
            return true;
        }

        public virtual bool GetAlternateDNS(int portIndex, out byte[] address)
        {
            address = new byte[IP_ADDR_BYTE_LENGTH];
            if (!GetParamValue(DDFWrapper.AlternateDnsParamName, portIndex, out string value)) {
                return false;
            }

            address = UnpackIP(value);
            return true;
        }

        protected internal abstract bool SupportRefreshIP();

        public abstract bool TryGetIPAddress(string targetInterfaceName, out byte[] address);

        /// <summary>
        /// Read without a port key, because the interface enable flag belongs to the device as a
        /// whole.
        /// </summary>
        public virtual bool GetNetworkInterfaceEnable(out bool enable)
        {
            enable = false;
            if (!GetParamValue(DDFWrapper.NetworkInterfaceEnableName, out string value)) {
                return false;
            }

            return bool.TryParse(value, out enable);
        }

        public virtual bool SetNetworkInterfaceEnable(IDeviceObject devObject, object editor, bool value)
        {
            // The flag is written as "True" or "False", which the getter's bool.TryParse reads
            // back.
            return SetParamValue(devObject, editor, this.DDFWrapper.NetworkInterfaceEnableName, value.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool SetIPSettingMode(IDeviceObject devObject, object editor, int portNumber, string value)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.IPModeParamName, portNumber, value);
        }

        public virtual bool SetIPAddress(IDeviceObject devObject, object editor, int portNumber, byte[] address)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.IPAddressParamName, portNumber, PackIP(address));
        }

        public virtual bool SetSubnetMask(IDeviceObject devObject, object editor, int portNumber, byte[] address)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.SubnetMaskParamName, portNumber, PackIP(address));
        }

        public virtual bool SetEnableGateway(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObject, object editor, int portNumber, bool value)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.GatewayDnsEnableParamName, portNumber, value.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool SetDefaultGateway(IDeviceObject devObject, object editor, int portNumber, byte[] address)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.GatewayParamName, portNumber, PackIP(address));
        }


        public virtual bool SetAutoDNS(IDeviceObject devObject, object editor, int portNumber, bool value)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.DnsAutoParamName, portNumber, value.ToString(CultureInfo.InvariantCulture));
        }

        public virtual bool SetPreferredDNS(IDeviceObject devObject, object editor, int portNumber, byte[] address)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.PreferDnsParamName, portNumber, PackIP(address));
        }

        public virtual bool SetAlternateDNS(IDeviceObject devObject, object editor, int portNumber, byte[] address)
        {
            return SetParamValue(devObject, editor, this.DDFWrapper.AlternateDnsParamName, portNumber, PackIP(address));
        }

        protected abstract Dictionary<IPSettingMode, string> GetIpModes();

        #region helper function
        public bool GetParamValue(string paramName, out string value)
        {
            value = null;
            var param = this.DDFWrapper.GetParameter(paramName);
            if (param == null)
            {
                return false;
            }
            if (!param.GetValue(DevObject, out value))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The port-keyed read passes both hook results. The base hooks return null, so subclasses
        /// that store values per port must override them.
        /// </summary>
        public bool GetParamValue(string paraName, int portIndex, out string value)
        {
            value = null;
            var param = this.DDFWrapper.GetParameter(paraName);
            if (param == null)
            {
                return false;
            }
            if (!param.GetValue(DevObject, out value, null, GetIdKeyPairInfo(portIndex), GetPathKeyPairInfo(portIndex)))
            {
                return false;
            }
            return true;
        }

        public bool SetParamValue(IDeviceObject devObject, object editor, string paraName, string value)
        {
            if (devObject == null)
            {
                return false;
            }

            var param = (this.DDFWrapper as EIPDDFWrapper).GetParameter(paraName);
            if (param == null)
            {
                return false;
            }

            // The write is wrapped in a lambda so that SetValue can catch its exceptions and save
            // the object afterwards.
            return this.SetValue(devObject, editor, () => { param.SetValue(devObject, value); });
        }

        public bool SetParamValue(IDeviceObject devObject, object editor, string paraName, int portIndex, string value)
        {
            if (devObject == null)
            {
                return false;
            }

            var param = (this.DDFWrapper as EIPDDFWrapper).GetParameter(paraName);
            if (param == null)
            {
                return false;
            }

            return this.SetValue(devObject, editor, () => { param.SetValue(devObject, value, null, GetIdKeyPairInfo(portIndex), GetPathKeyPairInfo(portIndex)); });
        }

        /// <summary>
        /// Four bytes give IPv4 text, for example {192,168,1,10} becomes "[192,168,1,10]". The
        /// IPAddress constructor throws for other lengths except 16, and this call runs outside
        /// SetValue's try block.
        /// </summary>
        public string PackIP(byte[] addressBytes)
        {
            var ipAddress = new IPAddress(addressBytes);
            string result = string.Format(CultureInfo.InvariantCulture, "[{0}]", ipAddress);
            return result.Replace('.', ',');
        }

        protected virtual Tuple<string, int> GetIdKeyPairInfo(int portIndex)
        {
            return null;
        }

        protected virtual Tuple<string, int> GetPathKeyPairInfo(int portIndex)
        {
            return null;
        }

        /// <summary>
        /// Any exception from the write or from saving the object gives false. Without an editor
        /// the value is written but the object is not saved through SetObject.
        /// </summary>
        protected bool SetValue(IDeviceObject devObject, object editor, Action callback)
        {
            try
            {
                callback();

                if (editor != null)
                {
                    ObjectManager.SetObject(devObject.MetaObject, true, editor);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        protected virtual byte[] UnpackIP(string ipAddress)
        {
            ipAddress = ipAddress.TrimStart('[');
            ipAddress = ipAddress.TrimEnd(']');
            ipAddress = ipAddress.Replace(',', '.');
            ipAddress = ipAddress.Replace(" ", "");

            return IPAddress.Parse(ipAddress).GetAddressBytes();
        }

        /// <summary>
        /// A ready-made ("portIndex", portNumber) key that subclasses can return from their key
        /// pair hooks.
        /// </summary>
        protected Tuple<string, int> GetPortIndexKeyPairInfo(int portNumber)
        {
            return new Tuple<string, int>(PORT_INDEX_NAME, portNumber);
        }
    }
}
