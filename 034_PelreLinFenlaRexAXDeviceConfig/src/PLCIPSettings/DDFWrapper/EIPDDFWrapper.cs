/*
 * Gives access to the device-description parameters used for one device's IP settings. It obtains
 * the wrapper registered under EIP_DDFWrapperSource's name and the parameter list for the device's
 * identification, then exposes the parameter names that the settings helpers pass back into
 * GetParameter.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper
{
    public class EIPDDFWrapper
    {
        private readonly Core.Interface.DDFWrapper.IDDFWrapper _ddfWrapper;
        private readonly Core.Interface.DDFWrapper.IDDFWrapperParamList _ddfWrapperParamList;

        public EIPDDFWrapper(IDeviceObject5 deviceObject)
        {
            // A null device throws. The helpers pass devObject as IDeviceObject5, so a device
            // object of another type also ends here with ArgumentNullException.
            if (null == deviceObject)
                throw new ArgumentNullException(nameof(deviceObject));

            this._ddfWrapper = APEnvironment.DDFWrapperFactory.Create(EIP_DDFWrapperSource.SOURCE_NAME);
            // The parameter list is fetched once per instance, and every later GetParameter call
            // reads from it.
            this._ddfWrapperParamList = _ddfWrapper.GetParameterList(deviceObject.DeviceIdentificationNoSimulation);
        }

        /// <summary>
        /// Each name below is passed to GetParameter as its lookup key.
        /// </summary>
        public string PortCountParamName => "PortCount";

        public string IPModeParamName => "IPMode";

        public string IPAddressParamName => "IPAddress";

        public string SubnetMaskParamName => "SubnetMask";

        public string GatewayParamName => "Gateway";

        public string DnsAutoParamName => "DnsAuto";

        public string PreferDnsParamName => "PreferredDns";

        public string AlternateDnsParamName => "AlternateDns";

        public string GatewayDnsEnableParamName => "GatewayDnsEnable";

        public string InterfaceParamName => "Interface";

        public string SwitchParamName => "Switch";

        public string GroupCountParamName => "GroupCount";

        public string GroupPortSetsParamName => "GroupPortSets";

        public string NetworkInterfaceEnableName => "NetworkInterfaceEnable";

        public string ShareGatewayDNS => "ShareGatewayDNS";

        public string AdjustOSParamName => "AdjustOS";

        public string RefreshIP => "RefreshIP";

        public Core.Interface.DDFWrapper.IDDFWrapperParameter GetParameter(string name)
        {
            // Returns null when no parameter list was obtained; the helpers treat a null parameter
            // as a failed read or write.
            return this._ddfWrapperParamList?.GetParameter(name);
        }

        public bool IsMatchedDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
        {
            return this._ddfWrapper.IsMatchedDevice(deviceId);
        }
    }
}
