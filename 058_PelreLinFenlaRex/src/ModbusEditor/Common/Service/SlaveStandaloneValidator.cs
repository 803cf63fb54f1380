/*
 * Checks the address configuration of a standalone COM or TCP Modbus slave after compile.
 * ValidateAfterCompile loads an IStandaloneConfig for the device's connector and uses Utility to
 * check the holding-register and coil settings of the MW and QW areas. IsValidModbusAddress then
 * checks each area's device start address against its maximum, and checks each area's quantity and
 * start address through Utility.MultiValidateAfterCompile. Every failed check adds an error tied
 * to the device object, and later checks still run after an earlier one fails, so one compile
 * reports all problems. GetMatch keeps no state.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common.Model;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.ModbusEditor.TCPSlave;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.ModbusEditor.ComSlave;
using PelreLin.FenlaRex.ModbusEditor.Common.Service.Interface;
using PELTELOR.ElreVia.DeviceObject.DeviceRepositoryElements;

namespace PelreLin.FenlaRex.ModbusEditor.Common.Service
{
    /// <summary>
    /// Compile validator for standalone COM and TCP Modbus slaves; it checks configured address
    /// areas and holds no fields.
    /// </summary>
    [TypeGuid("{066DF1E9-39A0-4AD9-99E7-05BB78CDEEDB}")]
    public class SlaveStandaloneValidator : ICompileValidator
    {
        /// <summary>
        /// Returns Device for either standalone kind and Unknown for anything else.
        /// </summary>
        public MatchCode GetMatch(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id)
        {
            if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_COM_SLAVE_STANDALONE))
            {
                return MatchCode.Device;
            }
            else if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_TCP_SLAVE_STANDALONE))
            {
                return MatchCode.Device;
            }
            else
            {
                return MatchCode.Unknown;
            }
        }

        /// <summary>
        /// Returns true for devices of neither standalone kind. Otherwise it returns false if any
        /// of the three check groups fails, with the reasons added to result.
        /// </summary>
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool isOk = true;
            // Configuration is read through a provider bound to the device object's project handle
            // and object guid.
            var context = new DeviceObjectProvider(deviceObj.MetaObject.ProjectHandle,
                                                   deviceObj.MetaObject.ObjectGuid, false);
            // The config knows nothing about its source until Initialize gives it the connector id
            // and parameter id. LoadConfiguration must follow before any value is read.
            IStandaloneConfig standaloneConfig = new SlaveStandaloneConfig(context, null);

            if (EditorConfigData.Instance.IsMatchedDevice(deviceObj, CommonConstants.MODBUS_COM_SLAVE_STANDALONE))
            {
                standaloneConfig.Initialize(ComSlaveConstants.COM_SLAVE_CONNECTOR_ID, ComSlaveConstants.PARAM_ID_SLAVE_ADDRESS_INFORMATION);
            }
            else if (EditorConfigData.Instance.IsMatchedDevice(deviceObj, CommonConstants.MODBUS_TCP_SLAVE_STANDALONE))
            {
                standaloneConfig.Initialize(TCPSlaveConstants.TCP_SLAVE_CONNECTOR_ID, TCPSlaveConstants.PARAM_ID_SLAVE_ADDRESS_INFORMATION);
            }
            else
            {
                // Not a standalone slave, so nothing applies and the device passes.
                return true;
            }

            // Fills the start addresses, quantities and maxima read by every check below.
            standaloneConfig.LoadConfiguration();

            // Utility checks the MW and QW holding-register start/quantity pairs; a failure is
            // reported with the holding-register address-overlap message.
            if (!Utility.IsValidModbusHoldReg(standaloneConfig.MWRegStartAddr.Value, standaloneConfig.MWRegQuantity.Value,
                                                  standaloneConfig.QWRegStartAddr.Value, standaloneConfig.QWRegQuantity.Value))
            {
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, Resources.ERROR_MSG_HOLDING_REGISTER_MODBUS_ADDR_OVERLAP,
                                                            deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            // Same check for the MW and QW coil areas, reported with the coils address-overlap
            // message.
            if (!Utility.IsValidModbusCoils(standaloneConfig.MWCoilsStartAddr.Value, standaloneConfig.MWCoilsQuantity.Value,
                                                  standaloneConfig.QWCoilsStartAddr.Value, standaloneConfig.QWCoilsQuantity.Value))
            {
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, Resources.ERROR_MSG_COILS_MODBUS_ADDR_OVERLAP,
                                                            deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            if (!IsValidModbusAddress(deviceObj, standaloneConfig, result))
            {
                isOk = false;
            }

            return isOk;
        }

        // 檢查起始位置最大值 default==0
        private bool IsValiedDevStartAddr(IDeviceObject deviceObj, IStandaloneConfig standaloneConfig, IValidationResult result)
        {
            // Compares the device start address of each of the six areas (MW, QW, IW for registers
            // and for coils) with that area's maximum. Every area is checked, and each error
            // reports the allowed range 0 to that maximum.
            bool isOk = true;

            // Only a value above the maximum fails; a value equal to it passes.
            if (standaloneConfig.MWRegDevStartAddr.Value > standaloneConfig.MWRegDevAddrMax)
            {
                var err = string.Format(CultureInfo.CurrentCulture, Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, "0", standaloneConfig.MWRegDevAddrMax, CultureInfo.CurrentCulture);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            if (standaloneConfig.QWRegDevStartAddr.Value > standaloneConfig.QWRegDevAddrMax)
            {
                var err = string.Format(CultureInfo.CurrentCulture, Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, "0", standaloneConfig.QWRegDevAddrMax, CultureInfo.CurrentCulture);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            if (standaloneConfig.IWRegDevStartAddr.Value > standaloneConfig.IWRegDevAddrMax)
            {
                var err = string.Format(CultureInfo.CurrentCulture, Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, "0", standaloneConfig.IWRegDevAddrMax, CultureInfo.CurrentCulture);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            if (standaloneConfig.MWCoilsDevStartAddr.Value > standaloneConfig.MWCoilsDevAddrMax)
            {
                var err = string.Format(CultureInfo.CurrentCulture, Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, "0", standaloneConfig.MWCoilsDevAddrMax, CultureInfo.CurrentCulture);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            if (standaloneConfig.QWCoilsDevStartAddr.Value > standaloneConfig.QWCoilsDevAddrMax)
            {
                var err = string.Format(CultureInfo.CurrentCulture, Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, "0", standaloneConfig.QWCoilsDevAddrMax, CultureInfo.CurrentCulture);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            if (standaloneConfig.IWCoilsDevStartAddr.Value > standaloneConfig.IWCoilsDevAddrMax)
            {
                var err = string.Format(CultureInfo.CurrentCulture, Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, "0", standaloneConfig.IWCoilsDevAddrMax, CultureInfo.CurrentCulture);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObj.MetaObject.ObjectGuid);
                isOk = false;
            }

            return isOk;
        }

        /// <summary>
        /// Runs the device start address checks first, then the quantity and start address checks
        /// for all six areas, and adds every error found.
        /// </summary>
        private bool IsValidModbusAddress(IDeviceObject deviceObj, IStandaloneConfig standaloneConfig, IValidationResult result)
        {
            bool isValid = true;

            // A failed start-address check leaves isValid false, because the loop below only ever
            // sets it to false.
            isValid = IsValiedDevStartAddr(deviceObj, standaloneConfig, result);

            // One entry per area. Coil quantities and their maxima are multiplied by
            // COILS_QUANTITY_WORD_BIT_LEN to turn words into coils, as the " × 16" label shows; 4
            // words become 64 coils. MaxAddress is the largest value in the start address's
            // allowed range.
            List<ModbusAddressInfo> checkList = new List<ModbusAddressInfo>
            {
                new ModbusAddressInfo
                {
                    // Range.Max() is LINQ's Max, which throws on an empty sequence, so each start
                    // address needs at least one allowed value.
                    AddressType = Resources.MODBUS_SLAVE_HOLDING_REGISTER,
                    QuantityDesc = Resources.MODBUS_SLAVE_MW_QUANTITY,
                    Quantity = standaloneConfig.MWRegQuantity.Value,
                    MaxQuantity = standaloneConfig.MWRegQuantityMax,
                    StartAddress = standaloneConfig.MWRegStartAddr.Value,
                    MaxAddress = standaloneConfig.MWRegStartAddr.Range.Max()
                },
                new ModbusAddressInfo
                {
                    AddressType = Resources.MODBUS_SLAVE_HOLDING_REGISTER,
                    QuantityDesc = Resources.MODBUS_SLAVE_QW_QUANTITY,
                    Quantity = standaloneConfig.QWRegQuantity.Value,
                    MaxQuantity = standaloneConfig.QWRegQuantityMax,
                    StartAddress = standaloneConfig.QWRegStartAddr.Value,
                    MaxAddress = standaloneConfig.QWRegStartAddr.Range.Max()
                },
                new ModbusAddressInfo
                {
                    AddressType = Resources.MODBUS_SLAVE_INPUT_REGISTER,
                    QuantityDesc = Resources.MODBUS_SLAVE_IW_QUANTITY,
                    Quantity = standaloneConfig.IWRegQuantity.Value,
                    MaxQuantity = standaloneConfig.IWRegQuantityMax,
                    StartAddress = standaloneConfig.IWRegStartAddr.Value,
                    MaxAddress = standaloneConfig.IWRegStartAddr.Range.Max()
                },
                new ModbusAddressInfo
                {
                    AddressType = Resources.MODBUS_SLAVE_COILS,
                    QuantityDesc = Resources.MODBUS_SLAVE_MW_QUANTITY + " × 16",
                    Quantity = standaloneConfig.MWCoilsQuantity.Value * CommonConstants.COILS_QUANTITY_WORD_BIT_LEN,
                    MaxQuantity = standaloneConfig.MWCoilsQuantityMax *  CommonConstants.COILS_QUANTITY_WORD_BIT_LEN,
                    StartAddress = standaloneConfig.MWCoilsStartAddr.Value,
                    MaxAddress = standaloneConfig.MWCoilsStartAddr.Range.Max()
                },
                new ModbusAddressInfo
                {
                    AddressType = Resources.MODBUS_SLAVE_COILS,
                    QuantityDesc = Resources.MODBUS_SLAVE_QW_QUANTITY + " × 16",
                    Quantity = standaloneConfig.QWCoilsQuantity.Value * CommonConstants.COILS_QUANTITY_WORD_BIT_LEN,
                    MaxQuantity = standaloneConfig.QWCoilsQuantityMax *  CommonConstants.COILS_QUANTITY_WORD_BIT_LEN,
                    StartAddress = standaloneConfig.QWCoilsStartAddr.Value,
                    MaxAddress = standaloneConfig.QWCoilsStartAddr.Range.Max()
                },
                new ModbusAddressInfo
                {
                    AddressType = Resources.MODBUS_SLAVE_INPUT_COILS,
                    QuantityDesc = Resources.MODBUS_SLAVE_IW_QUANTITY + " × 16",
                    Quantity = standaloneConfig.IWCoilsQuantity.Value * CommonConstants.COILS_QUANTITY_WORD_BIT_LEN,
                    MaxQuantity = standaloneConfig.IWCoilsQuantityMax *  CommonConstants.COILS_QUANTITY_WORD_BIT_LEN,
                    StartAddress = standaloneConfig.IWCoilsStartAddr.Value,
                    MaxAddress = standaloneConfig.IWCoilsStartAddr.Range.Max()
                }
            };

            // Each area's error messages are added one by one, and any error marks the whole check
            // as failed.
            foreach (var checkItem in checkList)
            {
                var errors = Utility.MultiValidateAfterCompile(checkItem.Quantity, checkItem.MaxQuantity,
                                                               checkItem.StartAddress, checkItem.MaxAddress,
                                                               checkItem.AddressType, checkItem.QuantityDesc);
                if (errors.Any())
                {
                    (errors as List<string>).ForEach(err => APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObj.MetaObject.ObjectGuid));
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Carries one area's arguments for Utility.MultiValidateAfterCompile; AddressType and
        /// QuantityDesc are resource texts used in the messages.
        /// </summary>
        internal class ModbusAddressInfo
        {
            public string AddressType;
            public string QuantityDesc;
            /// <summary>
            /// For coil areas, Quantity and MaxQuantity are counts of coils after the word-to-bit
            /// scaling; for register areas they are counts of registers.
            /// </summary>
            public uint Quantity;
            public uint MaxQuantity;
            public uint StartAddress;
            public uint MaxAddress;
        }
    }
}
