/*
 * Validators for the channel dialog's offset, length, access type and register fields, each tagged
 * with the name of the property it checks. Each returns an empty string when the value passes and
 * a formatted resource message when it fails. Offset checks apply a fixed ceiling for standard
 * Modbus devices, then the repository's per-register offset windows. Length checks apply the
 * repository's min/max for the access type, then require that start plus length stays below the
 * device's highest address. Read fields are checked only for channels with read access and write
 * fields only for channels with write access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.ModbusEditor.Attributes;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    partial class ModbusChannelNodeVM
    {
        /// <summary>
        /// Write offset check. The standard-device ceiling error is only a first result: control
        /// continues, so a failed window check below replaces it, while an early return or a
        /// passing window check keeps it. Unparseable text yields CHANNEL_INVALID_VALUE.
        /// </summary>
        [PropertyValidate("WriteOffsetText")]
        public string ValidateWriteOffset(string newValue)
        {
            uint parsedUint = 0;
            string value = string.Empty;
            // A channel without write access has no write offset, so any text passes.
            if (!ModbusChannelItem.IsWriteAccess)
            {
                return value;
            }
            if (Utilities.Instance.TryParseUint(newValue, out parsedUint))
            {
                //check device max address
                if (_channelConfigVM.DeviceType.GetDeviceTypeEnum() == Interface.RemoteDeviceType.StandardModbusAddress)
                {
                    // Valid standard addresses run from 0 to STANDARD_MAX_DEVICE_ADDRESS - 1, and
                    // the message shows each bound both in hex and in decimal.
                    string minAddress = $"0x{0:X}";
                    string maxAddress = $"0x{ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1:X}";
                    if (parsedUint >= ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS)
                    {
                        value = string.Format(Resources.CHANNEL_OUT_OF_RANGE, minAddress,
                            0, maxAddress, 
                            ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS-1);
                    }
                }
                //check write register range
                if (SelectedWriteRegister == null)
                {
                    // Without a selected write register there are no offset windows to look up, so
                    // only the ceiling result, if any, is returned.
                    return value;
                }
                // Windows are keyed by device type and the register type's enum description; an
                // empty list means the offset is not restricted further.
                IList<OffsetLimitation> offsetLimitations =
                    _channelConfigVM.RemoteDevRepository.GetOffsetLimitations(
                        _channelConfigVM.DeviceType.DevType, SelectedWriteRegister.RegisterType.GetEnumDescription());
                if (!offsetLimitations.Any())
                {
                    return value;
                }
                bool isInArray = false;
                // The offset passes if it lies in any half-open window [DevBegIndex, DevBegIndex +
                // DevMaxAmt). With windows (0, 100) and (200, 50), offset 150 is in neither and
                // fails, while 249 passes.
                foreach (OffsetLimitation offsetLimitation in offsetLimitations)
                {
                    if (parsedUint >= offsetLimitation.DevBegIndex && parsedUint<(offsetLimitation.DevBegIndex+offsetLimitation.DevMaxAmt))
                    {
                        isInArray = true;
                        break;
                    }
                }
                if (!isInArray)
                {
                    // The message spans from the first window's start to the last window's end.
                    // With the windows above it shows the bounds 0x0 (0) and 0xF9 (249) and does
                    // not show the gap between them.
                    string minAddress = $"0x{offsetLimitations.First().DevBegIndex:X}";
                    string maxAddress = $"0x{(offsetLimitations.Last().DevBegIndex + offsetLimitations.Last().DevMaxAmt-1):X}";
                    value = string.Format(Resources.CHANNEL_OUT_OF_RANGE,minAddress, offsetLimitations.First().DevBegIndex,
                        maxAddress, offsetLimitations.Last().DevBegIndex+offsetLimitations.Last().DevMaxAmt - 1);
                }
            }
            else
            {
                value = Resources.CHANNEL_INVALID_VALUE;
            }
            return value;
        }

        /// <summary>
        /// Mirror of ValidateWriteOffset for the read side, gated on read access and using the
        /// selected read register's windows.
        /// </summary>
        [PropertyValidate("ReadOffsetText")]
        public string ValidateReadOffset(string newValue)
        {
            String value = string.Empty;
            if (!ModbusChannelItem.IsReadAccess)
            {
                return value;
            }
            uint parsedUint = 0;
            if (Utilities.Instance.TryParseUint(newValue, out parsedUint))
            {
                //check device max address
                if (_channelConfigVM.DeviceType.GetDeviceTypeEnum() == Interface.RemoteDeviceType.StandardModbusAddress)
                {
                    string minAddress = $"0x{0:X}";
                    string maxAddress = $"0x{ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1:X}";
                    if (parsedUint >= ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS)
                    {
                        value = string.Format(Resources.CHANNEL_OUT_OF_RANGE, minAddress,
                            0, maxAddress, 
                            ChannelConstants.STANDARD_MAX_DEVICE_ADDRESS - 1);
                    }
                }

                //check read register range
                if (SelectedReadRegister == null)
                {
                    return value;
                }
                //validate end point address
                IList<OffsetLimitation> offsetLimitations =
                    _channelConfigVM.RemoteDevRepository.GetOffsetLimitations(
                        _channelConfigVM.DeviceType.DevType, SelectedReadRegister.RegisterType.GetEnumDescription());
                if (!offsetLimitations.Any())
                {
                    return value;
                }
                bool isInArray = false;
                // Same half-open window test as for the write offset.
                foreach (OffsetLimitation offsetLimitation in offsetLimitations)
                {
                    if (parsedUint >= offsetLimitation.DevBegIndex && parsedUint<(offsetLimitation.DevBegIndex+offsetLimitation.DevMaxAmt))
                    {
                        isInArray = true;
                        break;
                    }
                }
                if (!isInArray)
                {
                    string minAddress = $"0x{offsetLimitations.First().DevBegIndex:X}";
                    string maxAddress = $"0x{(offsetLimitations.Last().DevBegIndex + offsetLimitations.Last().DevMaxAmt-1):X}";
                    value = string.Format(Resources.CHANNEL_OUT_OF_RANGE,minAddress, offsetLimitations.First().DevBegIndex,
                        maxAddress, offsetLimitations.Last().DevBegIndex+offsetLimitations.Last().DevMaxAmt - 1);
                }
            }
            else
            {
                value = Resources.CHANNEL_INVALID_VALUE;
            }

            return value;
        }


        /// <summary>
        /// Read length check. The text must pass int.TryParse, so only decimal integers are
        /// accepted. Without a selected access type, only the parse is checked.
        /// </summary>
        [PropertyValidate("ReadLengthText")]
        public string ValidateReadLength(string newValue)
        {
            String value = string.Empty;
            if (!ModbusChannelItem.IsReadAccess)
            {
                return value;
            }
            int parsedLength = 0;
            if (!int.TryParse(newValue, out parsedLength))
            {
                value = Resources.CHANNEL_INVALID_VALUE;
            }
            else if (SelectedAccessType != null)
            {
                //check lengths are valid
                _channelConfigVM.RemoteDevRepository.GetLengthLimitation(
                    _channelConfigVM.DeviceType.DevType, SelectedAccessType.AccessType, out var min, out var max);
                // A -1 for either bound skips all further length checks.
                if (min == -1 || max == -1)
                {
                    return value;
                }
                uint startAddress = 0;
                if (parsedLength < min || parsedLength > max)
                {
                    value = String.Format(Resources.LENGTH_OUT_OF_RANGE, min, max);
                }
                else if (Utilities.Instance.TryParseUint(ReadOffsetText, out startAddress))
                {
                    uint maxAddress = 0;
                    RegisterType readRegisterType = RegisterType.None;
                    // Standard Modbus devices look up the max address with RegisterType.None.
                    // Other devices need the selected read register's type and pass unchecked
                    // without one.
                    if (_channelConfigVM.DeviceType.GetDeviceTypeEnum() != Interface.RemoteDeviceType.StandardModbusAddress)
                    {
                        if (SelectedReadRegister == null)
                        {
                            return value;
                        }
                        readRegisterType = SelectedReadRegister.RegisterType;
                        
                    }
                    maxAddress =
                        _channelConfigVM.RemoteDevRepository.GetDeviceMaxAddress(
                            _channelConfigVM.DeviceType.DevType, readRegisterType);
                    // A max address of 0 skips the end-address check.
                    if (maxAddress==0)
                    {
                        return value;
                    }

                    var hexMaxAddress = $"0x{maxAddress - 1:X}";
                    // int plus uint is evaluated as long, so the sum cannot wrap. The last address
                    // read is start + length - 1 and must stay below maxAddress. With maxAddress
                    // 100 and start 95, length 5 ends at 99 and passes; length 6 ends at 100 and
                    // fails, reporting 0x63 (99).
                    if (parsedLength + startAddress- 1 >= maxAddress)
                        value = String.Format(Resources.ERROR_MAX_DEVICE_ADDRESS,
                            hexMaxAddress,  maxAddress-1);
                }
            }

            return value;
        }

        /// <summary>
        /// Mirror of ValidateReadLength for the write side, using WriteOffsetText, the selected
        /// write register and write access.
        /// </summary>
        [PropertyValidate("WriteLengthText")]
        public string ValidateWriteLength(string newValue)
        {
            String value = string.Empty;
            if (!ModbusChannelItem.IsWriteAccess)
            {
                return value;
            }
            int parsedLength = 0;
            if (!int.TryParse(newValue, out parsedLength))
            {
                value = Resources.CHANNEL_INVALID_VALUE;
            }
            else if (SelectedAccessType != null)
            {
                //check lengths are valid
                _channelConfigVM.RemoteDevRepository.GetLengthLimitation(
                    _channelConfigVM.DeviceType.DevType, SelectedAccessType.AccessType, out var min, out var max);
                if (min == -1 || max == -1)
                {
                    return value;
                }
                uint startAddress = 0;
                if (parsedLength < min || parsedLength > max)
                {
                    value = String.Format(Resources.LENGTH_OUT_OF_RANGE, min, max);
                }
                else if (Utilities.Instance.TryParseUint(WriteOffsetText, out startAddress))
                {
                    uint maxAddress = 0;
                    RegisterType writeRegisterType = RegisterType.None;
                    if (_channelConfigVM.DeviceType.GetDeviceTypeEnum() != Interface.RemoteDeviceType.StandardModbusAddress)
                    {
                        if (SelectedWriteRegister == null)
                        {
                            return value;
                        }
                        //end point address validation
                        writeRegisterType = SelectedWriteRegister.RegisterType;
                        
                    }
                    maxAddress =
                        _channelConfigVM.RemoteDevRepository.GetDeviceMaxAddress(
                            _channelConfigVM.DeviceType.DevType, writeRegisterType);
                    if (maxAddress==0)
                    {
                        return value;
                    }
                    var hexMaxAddress = $"0x{maxAddress - 1:X}";
                    if (parsedLength + startAddress-1 >= maxAddress)
                        value = String.Format(Resources.ERROR_MAX_DEVICE_ADDRESS, hexMaxAddress,maxAddress-1);
                }
            }

            return value;
        }

        /// <summary>
        /// An access type must always be chosen; null is the only failing value.
        /// </summary>
        [PropertyValidate("SelectedAccessType")]
        public string ValidateSelectedAccessType(ModbusChannelAccessTypeItem value)
        {
            string error = string.Empty;
            if (value == null)
            {
                error = Resources.CHANNEL_INVALID_ACCESSTYPE;
            }
            return error;
        }

        /// <summary>
        /// Standard Modbus devices never need a write register. Other devices need one whenever
        /// FCAccess.CheckWriteAccess reports that the selected access type writes.
        /// </summary>
        [PropertyValidate("SelectedWriteRegister")]
        public string ValidateSelectedWriteRegister(ModbusChannelRegisterItem value)
        {
            string error = string.Empty;
            if (_channelConfigVM.DeviceType.GetDeviceTypeEnum() == Interface.RemoteDeviceType.StandardModbusAddress)
            {
                return error;
            }
            if (SelectedAccessType != null && FCAccess.Instance.CheckWriteAccess(SelectedAccessType.AccessType))
            {
                if (value == null)
                {
                    error = Resources.CHANNEL_INVALID_REGISTER;
                }
            }
            return error;
        }

        /// <summary>
        /// Same rule for the read register, using FCAccess.CheckReadAccess.
        /// </summary>
        [PropertyValidate("SelectedReadRegister")]
        public string ValidateSelectedReadRegister(ModbusChannelRegisterItem value)
        {
            string error = string.Empty;

            if (_channelConfigVM.DeviceType.GetDeviceTypeEnum() == Interface.RemoteDeviceType.StandardModbusAddress)
            {
                return error;
            }
            if (SelectedAccessType != null && FCAccess.Instance.CheckReadAccess(SelectedAccessType.AccessType))
            {
                if (value == null)
                {
                    error = Resources.CHANNEL_INVALID_REGISTER;
                }
            }
            return error;
        }
    }
}
