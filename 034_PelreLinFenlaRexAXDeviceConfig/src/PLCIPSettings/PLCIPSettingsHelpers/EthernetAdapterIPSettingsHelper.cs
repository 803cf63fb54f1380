/*
 * Reads and writes IP-related device parameters through EIPDDFWrapper by name alone, with no port
 * or group index. Each getter and setter looks up a named parameter. It reports false when the
 * device object or the parameter is missing, or when the parameter call fails.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    internal class EthernetAdapterIPSettingsHelper : IEIPSettingsHelper
    {
        internal EthernetAdapterIPSettingsHelper(IDeviceObject devObject)
        {
            // A device object that isn't IDeviceObject5 makes EIPDDFWrapper throw
            // ArgumentNullException before DevObject is stored.
            this.DDFWrapper = new EIPDDFWrapper(devObject as IDeviceObject5);
            this.DevObject = devObject;
        }

        private EIPDDFWrapper DDFWrapper { get; }
        private IDeviceObject DevObject { get; }

        public bool GetInterfaceName(out string interfaceName)
        {
            return GetParamValue(this.DDFWrapper.InterfaceParamName, out interfaceName);
        }

        public bool GetAdjustOS(out string value)
        {
            return GetParamValue(this.DDFWrapper.AdjustOSParamName, out value);
        }

        public bool GetParamValue(string paraName, out string value)
        {
            // value starts as null; after a failed GetValue it holds whatever that call left in
            // it.
            value = null;

            if (null == this.DevObject)
                return false;

            Core.Interface.DDFWrapper.IDDFWrapperParameter param = this.DDFWrapper.GetParameter(paraName);
            if (param == null)
                return false;

            if (!param.GetValue(this.DevObject, out value))
                return false;

            return true;
        }

        public bool SetIPAddress(string address)
        {
            return SetParamValue(DevObject, this.DDFWrapper.IPAddressParamName, address);
        }

        public bool SetSubnetMask(string address)
        {
            return SetParamValue(DevObject, this.DDFWrapper.SubnetMaskParamName, address);
        }
        public bool SetDefaultGateway(string address)
        {
            return SetParamValue(DevObject, this.DDFWrapper.GatewayParamName, address);
        }

        public bool SetAdjustOS(string value)
        {
            return SetParamValue(DevObject, this.DDFWrapper.AdjustOSParamName, value);
        }

        /// <summary>
        /// Takes the device as an argument, though every caller here passes DevObject; a null
        /// device returns false.
        /// </summary>
        private bool SetParamValue(IDeviceObject devObject, string paraName, string value)
        {
            if (devObject == null)
            {
                return false;
            }

            Core.Interface.DDFWrapper.IDDFWrapperParameter param = this.DDFWrapper.GetParameter(paraName);
            if (param == null)
            {
                return false;
            }

            // Returns SetValue's result as is; values are passed as strings with no format check
            // here.
            return param.SetValue(devObject, value);
        }
    }
}
