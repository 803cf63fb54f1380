/*
 * Reads and writes retain-setting parameters of a device through a DDF wrapper created for the
 * retain setting source. Each public getter looks up a named parameter, reads its value or default
 * as text and parses it. Numeric parse failures become 0 instead of exceptions.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;

namespace PelreLin.FenlaRex.RetainSetting.DDFWrapper
{
    public class RetainSettingDDFWrapper : IRetainSettingDDFWrapper
    {
        private readonly IDDFWrapper _ddfWrapper;
        private readonly IDDFWrapperParamList _ddfWrapperParamList;

        /// <summary>
        /// Creates only the wrapper and leaves the parameter list unset, so GetParameter and every
        /// getter that uses it need the device constructor with a non-null device.
        /// </summary>
        public RetainSettingDDFWrapper()
        {
            _ddfWrapper = APEnvironment.DDFWrapperFactory.Create(RetainSetting_DDFWrapperSource.SOURCE_NAME);           
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so _ddfWrapper already exists when the
        /// parameter list is fetched for the non-simulated device identification.
        /// </summary>
        public RetainSettingDDFWrapper(IDeviceObject5 deviceObject) : this()
        {
            if (deviceObject == null)
            {
                // A null device leaves _ddfWrapperParamList null.
                return;
            }

            _ddfWrapperParamList = _ddfWrapper.GetParameterList(deviceObject.DeviceIdentificationNoSimulation);
        }

        /// <summary>
        /// Parameter names that GetParameter looks up in the device's parameter list.
        /// </summary>
        public string RetainMode
        {
            get { return "RetainMode"; }
        }

        public string StartAddress
        {
            get { return "StartAddress"; }
        }

        public string EndAddress
        {
            get { return "EndAddress"; }
        }

        public string MAddressAlign
        {
            get { return "MAddressAlign"; }
        }

        public IDDFWrapperParameter GetParameter(string name)
        {
            return _ddfWrapperParamList.GetParameter(name);
        }

        public ViewModel.RetainMode? GetRetainMemoryMode(IDeviceObject5 deviceObject)
        {
            string value;
            GetParameter(RetainMode).GetValue(deviceObject, out value);
            ViewModel.RetainMode mode;
            // Enum.TryParse accepts a member name or a numeric string, so "MDev" and "1" both give
            // MDev, while text that is neither gives null.
            var result = Enum.TryParse<ViewModel.RetainMode>(value, out mode);
            return result ? mode : (ViewModel.RetainMode?)null;
        }

        public UInt32 GetStartAddress(IDeviceObject5 deviceObject)
        {
            return GetValue(deviceObject, StartAddress);
        }

        public UInt32 GetMAddressAlign(IDeviceObject5 deviceObject)
        {
            return GetValue(deviceObject, MAddressAlign);
        }

        public UInt32 GetStartAddressDefaultValue(IDeviceObject5 deviceObject)
        {
            string value;
            GetParameter(StartAddress).GetDefaultValue(deviceObject, out value);
            // Text that is not a valid unsigned 32-bit number, such as "-1" or "abc", gives 0.
            UInt32 resultValue = 0;
            if (!UInt32.TryParse(value, out resultValue))
            {
                resultValue = 0;
            }
            return resultValue;
        }

        public UInt32 GetEndAddress(IDeviceObject5 deviceObject)
        {
            return GetValue(deviceObject, EndAddress);
        }

        public UInt32? GetEndAddressDefaultValue(IDeviceObject5 deviceObject)
        {
            string value;
            GetParameter(EndAddress).GetDefaultValue(deviceObject, out value);
            // A failed parse gives 0 here too, so this method never returns null.
            UInt32 resultValue = 0;
            if (!UInt32.TryParse(value, out resultValue))
            {
                resultValue = 0;
            }
            return resultValue;
        }

        internal void SetStartAddress(IDeviceObject5 devObj, uint value)
        {
            var param = GetParameter(StartAddress);
            // When GetParameter yields null, the write is skipped without error.
            param?.SetValue(devObj, value.ToString());
        }

        internal void SetValue(IDeviceObject5 devObj, string paramName, string value)
        {
            var param = GetParameter(paramName);
            // Writes the given text unchanged, skipping when the named parameter is not found.
            param?.SetValue(devObj, value);
        }

        public bool IsTargetDevice(IDeviceIdentification deviceId)
        {
            // Asks the wrapper, not the parameter list, so it needs no device constructor.
            return _ddfWrapper.IsMatchedDevice(deviceId);
        }

        /// <summary>
        /// Shared by the start address, end address and alignment getters, so each of them returns
        /// 0 for text that does not parse.
        /// </summary>
        private UInt32 GetValue(IDeviceObject5 deviceObject, string paramName)
        {
            string memory;
            GetParameter(paramName).GetValue(deviceObject, out memory);
            UInt32 result = 0;
            if (!UInt32.TryParse(memory, out result))
            {
                result = 0;
            }
            return result;
        }
    }
}
