/*
 * Validates a Modbus exchange item's station id, function-code access types, remote offsets and
 * lengths. The limits come from the device object's type definitions and from the remote device
 * repository reached through the exchange service. Each public check returns false on any error
 * and hands back localized messages through out parameters; some checks stop after the first group
 * of errors. The offset and length checks first convert the raw remote offset into a register type
 * and a UI offset through the repository. Those converted values are then compared with offset
 * windows, length limits and the device's maximum address. The only state is the two references
 * passed to the constructor, so one instance can validate any number of items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ControlLib.Utility;
using Resource = PelreLin.FenlaRex.DeviceEditor.ASModules.Resources.Resource;
namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Validators
{
    internal class ExchangeItemValidator
    {
        /// <summary>
        /// Supplies the access-type text helper, the remote device repository and the fallback
        /// station id range lookup.
        /// </summary>
        readonly IModbusExchangeService _service;
        /// <summary>
        /// Supplies the type definitions that may hold a local station id range, and the connector
        /// used when they do not.
        /// </summary>
        readonly IDeviceObject15 _devObj;

        #region Protected Methods

        /// <summary>
        /// service 重要的 reference 類別
        /// </summary>
        /// <param name="devObj"></param>
        /// <param name="service"></param>
        internal ExchangeItemValidator(IDeviceObject15 devObj, IModbusExchangeService service)
        {
            _service = service;
            _devObj = devObj;
        }

        #endregion

        #region Internal Methods

        //取得 station id range
        internal bool GetStationIdRange(IModbusExchangeItem item, out int min, out int max)
        {
            // Both bounds start at 0, so a false return leaves min and max at zero.
            min = 0;
            max = 0;


            // A local "Range_StationID" type definition takes precedence; only when it is absent
            // does the range come from the service through connector 2.
            if (_devObj.TypeDefinitions.Types == null || _devObj.TypeDefinitions.Types.Count == 0 ||
                !_devObj.TypeDefinitions.Types.ContainsKey("local:Range_StationID"))
            {
                IConnector connector = APEnvironment.DeviceObjectHelper.GetConnector(_devObj, 2);
                if (connector == null)
                    return false;
                // Without connector 2 no range can be found, and the method returns false before
                // the service is consulted.
                return _service.GetStationIdRange(connector, item, out min, out max);
            }

            var value = _devObj.TypeDefinitions.Types["local:Range_StationID"] as ITypeRange;
            // Min and Max are parsed with the invariant culture, so "1" and "10" give the range
            // 1..10 whatever the UI language is; int.Parse throws on text that is not an integer.
            min = int.Parse(value.Min, System.Globalization.CultureInfo.InvariantCulture);
            max = int.Parse(value.Max, System.Globalization.CultureInfo.InvariantCulture);
            return true;
        }

        // 2018-09-26 New feature. Begin
        //只要有錯誤就回傳 false。
        internal bool IsValidStationId(IModbusExchangeItem item, out string msg)
        {
            int stationId = item.StationId;
            msg = string.Empty;
            int min = 0, max = 0;
            // A range that cannot be found counts as an error by itself, separate from the
            // out-of-range message.
            if (!GetStationIdRange(item, out min, out max))
            {
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_STATION_ID_INVALID_RANGE);
                return false;
            }
            // Both bounds are inclusive: with range 1..10, ids 1 and 10 pass while 0 and 11 fail.
            if (stationId < min || stationId > max)
            {
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_STATION_ID_OUT_OF_RANGE, min, max);
                return false;
            }
            return true;
        }

        //只要有錯誤就回傳 false。
        internal bool IsValideAccessType(IModbusExchangeItem item, out IList<string> msgs)
        {
            bool result = true;
            msgs = new List<string>();
            string msg = string.Empty;

            // The function codes allowed for the item's remote device type drive every later check
            // in this method.
            IList<FCAccessType> types = RemoteDevRepository.GetFCAccessTypes(item.RemoteDeviceType);
            if (!types.Any())
            {
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_INVALID_FC);
                msgs.Add(msg);
                result = false;
                return result;//其餘檢查都需要 AccessTypes，因此只要發生錯誤，就不往下進行。
            }

            // 不能同時使用 Read/Write registers
            if (!IsValidReadWriteAccessType(item, FCAccessType.ReadWriteMultipleRegisters, out msg) ||
                !IsValidReadWriteAccessType(item, FCAccessType.CustomizeReadWriteRegisters, out msg))
            {
                result = false;
                msgs.Add(msg);
                return result;//其餘檢查都需要 AccessTypes，因此只要發生錯誤，就不往下進行。
            }

            // read / write 設定與 enum 表不符
            if (item.ReadLength != 0 && !types.Any(type => type == item.ReadAccessType))
            {
                string str = FCAccess.GetAccessTypeText(item.ReadAccessType, false);
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_ACCESS_TYPE_INVALID_TYPE, item.RemoteDeviceType, str);
                msgs.Add(msg);
                result = false;
            }
            if (item.WriteLength != 0 && !types.Any(type => type == item.WriteAccessType))
            {
                string str = FCAccess.GetAccessTypeText(item.WriteAccessType, false);
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_ACCESS_TYPE_INVALID_TYPE, item.RemoteDeviceType, str);
                msgs.Add(msg);
                result = false;
            }
            return result;
        }

        //若是 FCAccessType.ReadWriteRegister 或 FCAccessType.ReadWriteMultipleSequentialRegisters ，
        //   則 Read / Write access types 必須相同
        /// <summary>
        /// 檢查123FCAccessType.ReadWriteRegister和FCAccessType.ReadWriteMultipleSequentialRegisters之間的access type是否有一致。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool IsValidReadWriteAccessType(IModbusExchangeItem item, FCAccessType type, out string msg)
        {
            // When both sides use the given type, msg is still filled but true is returned, so
            // callers must rely on the return value and not on msg.
            msg = string.Empty;
            bool read = item.ReadAccessType == type;
            bool write = item.WriteAccessType == type;
            // The type must be used on both sides or on neither: read = ReadWriteMultipleRegisters
            // with a different write type returns false.
            if(read || write)
            {
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_ACCESS_TYPE_INVALID_SYNC_READ_WRITE, FCAccess.GetAccessTypeText(type, false));
                return read && write;
            }
            return true;
        }

        //只要有錯誤就回傳 false。
        internal bool IsValidOffset(IModbusExchangeItem item, out IList<string> msgs)
        {
            bool result = true;
            msgs = new List<string>();

            // A null item counts as valid and yields an empty message list.
            if (item == null)
                return result;//delete button會歸0, 因此會出現item為null 的情況, 因為handleevent,因此需要判斷。

            string msg;

            // Zero-length sides are skipped; the read side and the write side each add their own
            // message.
            if (item.ReadLength != 0 && !IsValidOffset(item.RemoteDeviceType, item.ReadAccessType, item.ReadRemoteOffset, true, out msg))
            {
                result = false;
                msgs.Add(msg);
            }

            if (item.WriteLength != 0 && !IsValidOffset(item.RemoteDeviceType, item.WriteAccessType, item.WriteRemoteOffset, false, out msg))
            {
                result = false;
                msgs.Add(msg);
            }
            return result;
        }

        /// <summary>
        /// Converts the offset to a register type and UI offset, then requires it to fall inside at
        /// least one of the repository's offset windows for that register.
        /// </summary>
        internal bool IsValidOffset(string remoteDevType, FCAccessType type, uint offset, bool isRead, out string msg)
        {
            bool result = true;
            msg = string.Empty;

            // 先轉成 Register Type 判斷 offset 範圍
            RegisterType register = RegisterType.None;
            uint offsetForUI;
            if (!RemoteDevRepository.ConvertOffsetToRegister(remoteDevType, type, offset, out register, out offsetForUI))
            {
                msg = string.Format(CultureInfo.CurrentUICulture, isRead ? Resource.VALIDATOR_ERROR_MSG_READ_OFFSET_INVALID : Resource.VALIDATOR_ERROR_MSG_WRITE_OFFSET_INVALID);
                result = false;
                return result;
            }

            IList<OffsetLimitation> limitations = RemoteDevRepository.GetOffsetLimitations(remoteDevType, register.GetEnumDescription());
            // A register type with no offset windows puts no limit on the offset.
            if (!limitations.Any())
                return result;

            var checkRange = false;
            foreach (OffsetLimitation limitation in limitations)
            {
                // Each window is half-open: DevBegIndex 0x100 with DevMaxAmt 0x20 accepts 0x100
                // through 0x11F.
                if (offsetForUI >= limitation.DevBegIndex && offsetForUI < limitation.DevBegIndex + limitation.DevMaxAmt)
                {
                    checkRange = true;
                }
            }

            // read / write address 設定範圍不符
            if (!checkRange)
            {
                result = false;
                // The message spans from the first window's start to the last window's end, in hex
                // and decimal.
                string from = string.Format(CultureInfo.CurrentUICulture, "0x{0:X}", limitations.First().DevBegIndex);
                string to = string.Format(CultureInfo.CurrentUICulture, "0x{0:X}", limitations.Last().DevBegIndex + limitations.Last().DevMaxAmt - 1);
                msg = string.Format(CultureInfo.CurrentUICulture,
                        isRead ? Resource.VALIDATOR_ERROR_MSG_READ_OFFSET_OUT_OF_RANGE : Resource.VALIDATOR_ERROR_MSG_WRITE_OFFSET_OUT_OF_RANGE,
                        from, limitations.First().DevBegIndex,
                        to, (limitations.Last().DevBegIndex + limitations.Last().DevMaxAmt - 1));
            }
            return result;
        }

        //因為不知道為什麼要，所以只能把8.4.2.15的邏輯原封不動的搬過來，因此只要有錯誤就回傳 false。
        internal bool IsValidLength(IModbusExchangeItem item, out IList<string> msgs)
        {
            // Checks run in two stages; when the minimum-length or both-zero stage fails, the
            // maximum-length and end-address stage is skipped.
            bool result = true;
            msgs = new List<string>();

            string msg;

            #region - xxxConfig.IsValid -

            //8.4.2.15.6
            if (IsReadWriteRegisters(item.ReadAccessType) && IsReadWriteRegisters(item.WriteAccessType))
            {
                //8.4.2.15.7.1
                msg = ValidateMinLength(item.RemoteDeviceType, item.ReadAccessType, item.ReadLength);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    msgs.Add(string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_IS_INVALID, Resource.MODBUS_CHANNEL_READ_LENGTH, msg));
                    result = false;
                }
                //8.4.2.15.7.2
                msg = ValidateMinLength(item.RemoteDeviceType, item.WriteAccessType, item.WriteLength);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    msgs.Add(string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_IS_INVALID, Resource.MODBUS_CHANNEL_WRITE_LENGTH, msg));
                    result = false;
                }
            }
            else
            {
                msg = ValidateReadWriteLength(item.ReadLength, item.WriteLength);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    msgs.Add(msg);
                    result = false;
                }
            }
            if (!result)
                return result;
            //8.4.2.15.3
            msg = ValidateLength(item.RemoteDeviceType, item.ReadAccessType, true, item.ReadRemoteOffset, item.ReadLength);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                msgs.Add(string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_IS_INVALID, Resource.MODBUS_CHANNEL_READ_LENGTH, msg));
                result = false;
            }
            //8.4.2.15.4
            msg = ValidateLength(item.RemoteDeviceType, item.WriteAccessType, false, item.WriteRemoteOffset, item.WriteLength);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                msgs.Add(string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_IS_INVALID, Resource.MODBUS_CHANNEL_WRITE_LENGTH, msg));
                result = false;
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Resolves the raw offset to a register type and UI offset, then hands them to the
        /// overload below; a failed conversion returns the offset-invalid message.
        /// </summary>
        internal string ValidateLength(string remoteDevType, FCAccessType accessType, bool isRead, uint offset, int length)
        {
            // 先轉成 Register Type 判斷長度及起始位置
            RegisterType register = RegisterType.None;
            uint offsetForUI;
            if (!RemoteDevRepository.ConvertOffsetToRegister(remoteDevType, accessType, offset, out register, out offsetForUI))
            {
                return string.Format(CultureInfo.CurrentUICulture,
                    isRead ? Resource.VALIDATOR_ERROR_MSG_READ_OFFSET_INVALID : Resource.VALIDATOR_ERROR_MSG_WRITE_OFFSET_INVALID);
            }
            return ValidateLength(remoteDevType, accessType, offsetForUI, register, length);
        }
        /// <summary>
        /// Returns an empty string when the length passes and a localized message otherwise; only
        /// the upper limit and the end address are checked here.
        /// </summary>
        internal string ValidateLength(string remoteDevType, FCAccessType accessType, uint offsetForUI, RegisterType register, int length)
        {
            string msg = string.Empty;
            int lengthMin = 0, lengthMax = 0;

            // 檢查長度範圍
            RemoteDevRepository.GetLengthLimitation(remoteDevType, accessType, out lengthMin, out lengthMax);
            // A maximum of -1 means no limit is defined, so the end-address check is skipped as
            // well.
            if (lengthMax == -1)
                return msg;

            // The minimum is zeroed for other access types; it only affects the range shown in the
            // message.
            lengthMin = IsReadWriteRegisters(accessType) ? lengthMin : 0;
            if (length > lengthMax)
            {
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.LENGTH_OUT_OF_RANGE, lengthMin, lengthMax);
                return msg;
            }

            // 檢查結束位置
            var devMaxAddr = RemoteDevRepository.GetDeviceMaxAddress(remoteDevType, register);
            // A maximum address of 0 turns the end-address check off.
            if (devMaxAddr == 0)
                return msg; // 自定義類別的 devMaxAddr == 0，跳過 validation

            string limitMax = string.Format(CultureInfo.CurrentUICulture, "0x{0:X}", devMaxAddr - 1);
            // The last address used is offset + length - 1. With devMaxAddr 0x10000 and offset
            // 0xFFF0, length 0x10 ends at 0xFFFF and passes, while 0x11 reaches 0x10000 and fails.
            // The int + uint sum is computed as long, so it does not wrap.
            if (length + offsetForUI - 1 >= devMaxAddr)
            {
                msg = string.Format(CultureInfo.CurrentUICulture,
                    Resource.ERROR_MAX_DEVICE_ADDRESS, limitMax, devMaxAddr - 1,
                    System.Globalization.CultureInfo.CurrentUICulture);
            }
            return msg;
        }

        /// <summary>
        /// Only both lengths being 0 is rejected; one unused side is allowed.
        /// </summary>
        private string ValidateReadWriteLength(int readLength, int writeLength)
        {
            string msg = string.Empty;
            if (readLength == 0 && writeLength == 0)
            {
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.All_LENGTH_ZERO);
            }
            return msg;
        }

        /// <summary>
        /// 透過驗證 remoteDevType 和 FCAccessType的查詢得到的length 是否有超過限制。
        /// </summary>
        /// <param name="remoteDevType"></param>
        /// <param name="type"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private string ValidateMinLength(string remoteDevType, FCAccessType type, int length)
        {
            // Checks only the lower bound; the upper bound is checked in ValidateLength.
            string msg = string.Empty;
            int lengthMin = 0, lengthMax = 0;

            // 檢查長度範圍
            RemoteDevRepository.GetLengthLimitation(remoteDevType, type, out lengthMin, out lengthMax);

            // A -1 in either bound means no limit is defined, so no message is produced.
            if (lengthMin == -1 || lengthMax == -1)
                return msg;

            if (length < lengthMin)
            {
                msg = string.Format(CultureInfo.CurrentUICulture, Resource.LENGTH_OUT_OF_RANGE, lengthMin, lengthMax);
            }
            return msg;
        }

        //檢查所有類別中的ReadWriteRegister是否是FCAccessType.ReadWriteRegister或FCAccessType.ReadWriteMultipleSequentialRegisters
        private bool IsReadWriteRegisters(FCAccessType accessType)
        {
            // Besides ReadWriteMultipleRegisters, an access type is matched by its raw numeric
            // value, 0x420D.
            return accessType == FCAccessType.ReadWriteMultipleRegisters || (int)accessType == 0x420D;
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Virtual so that a derived class can return another instance; it is read from the service
        /// on every access.
        /// </summary>
        protected virtual IFCAccess FCAccess
        {
            get { return _service.FCAccessInstance; }
        }

        /// <summary>
        /// Every repository lookup in this class goes through this property, so overriding it
        /// changes all the limits used.
        /// </summary>
        protected virtual IRemoteDevRepository RemoteDevRepository
        {
            get { return _service.RemoteDevRepository; }
        }

        #endregion
    }
}
