// Written for this build (the Modbus editor's missing code, namespace PelreLin.FenlaRex.ModbusEditor.Channel): the data
// exchange service of a function card (IModbusExchangeService of 057, created by guid {C41255AA}); not shipped, written
// from its callers in 046, on 058's ChannelServiceBase, with 058's exchange item constants
// (ChannelConstants.ExchangeItems.cs).
//
// How it keeps the exchanges in the card's connector (host parameters):
// - exchange n is the parameter PARAM_EXCHAGE_ITEM_START_ID + n (10003, ...) of type "local:ModbusItem": its visible name
//   is the channel name, its members Enable, StationID, RemoteDeviceType, Read/WriteFunctionCode, Read/WriteRemoteAddr,
//   Read/WriteQuantity, Read/WriteLocalAddr, UpdateCycleTime, ResponseTimeOut (numbers as invariant decimal text);
// - the I/O mapping of exchange n: its input (what it reads) is parameter 31001 + 3n + 1, its output (what it writes)
//   31001 + 3n + 2 (the exchange range 31001..31100 of the service's interface): an ARRAY OF WORD (registers) or OF BYTE
//   (coils, 8 a byte), as the remote device's mapping unit is;
// - local addresses: the card's read block starts at the read start address given to Init, its write block at the write
//   start address; an exchange takes the words of what it reads (registers: one word each; coils: 16 a word) in the read
//   block and of what it writes in the write block, one exchange after another;
// - the checksum of the exchanges (the 16-bit sum of their settings) is parameter 31100, when the card has it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    [TypeGuid("{C41255AA-FCA5-4C80-ABB9-7A0A9A8911F9}")]
    public class ModbusExchangeService : ChannelServiceBase, IModbusExchangeService
    {
        /// <summary>First parameter id of the exchanges' I/O mapping (the interface's exchange range 31001..31100).</summary>
        internal const uint IO_MAPPING_START_ID = 31001;

        /// <summary>The card's checksum of its exchanges: the last id of the exchange range (31001..31100).</summary>
        internal const uint CHECKSUM_PARAM_ID = 31100;

        const int WORD_BITS = 16;

        uint _readLocalStart;
        uint _writeLocalStart;

        protected override uint PARAM_ITEM_START_ID => ChannelConstants.PARAM_EXCHAGE_ITEM_START_ID;

        protected override uint PARAM_ID_IO_MAPPING_START_ID => IO_MAPPING_START_ID;

        public uint MaxChannelNumber { get; private set; }

        public IFCAccess FCAccessInstance => FCAccess.Instance;

        public IUtilities UtilitiesInstance => PelreLin.FenlaRex.ModbusEditor.Common.Utilities.Instance;

        public void Init(uint maxNumber, uint readLocalStartAddr, uint writeLocalStartAddr)
        {
            MaxChannelNumber = maxNumber;
            _readLocalStart = readLocalStartAddr;
            _writeLocalStart = writeLocalStartAddr;
        }

        #region exchanges

        /// <summary>Adds the exchange at its ParamID with the next free local addresses, and its I/O mapping.</summary>
        public bool CreateSlaveChannel(IConnector conn, IModbusExchangeModel item)
        {
            IParameterSet2 set = conn?.HostParameterSet as IParameterSet2;
            if (set == null)
                return false;
            CheckParamId(item);
            var items = LoadSlaveChannels(conn);
            var exchange = new ModbusExchangeItem(item)
            {
                ReadLocalOffset = NextLocalAddress(items, true),
                WriteLocalOffset = NextLocalAddress(items, false),
            };
            if (set.Contains(item.ParamID))
                set.RemoveParameter(item.ParamID);
            IStringTable strings = set.StringTable;
            IParameter parameter = set.AddParameter(item.ParamID, strings.CreateStringRef("", "", item.ChannelName),
                strings.CreateStringRef("", "", ChannelConstants.PARAM_DESC_EXCHANGE_ITEM), AccessRight.ReadWrite, AccessRight.ReadWrite,
                ChannelType.None, ChannelConstants.PARAM_TYPE_LOCAL_MODBUS_ITEM, (string)null);
            WriteItem(parameter, exchange);
            AddIOMapping(set, exchange, item);
            return true;
        }

        /// <summary>Writes the exchange's settings (its local addresses stay) and renews its I/O mapping.</summary>
        public void UpdateSlaveChannel(IConnector conn, IModbusExchangeModel item)
        {
            IParameterSet2 set = conn?.HostParameterSet as IParameterSet2;
            if (set == null || item == null)
                return;
            IParameter parameter = set.GetParameter(item.ParamID);
            if (parameter == null)
            {
                CreateSlaveChannel(conn, item);
                return;
            }
            ModbusExchangeItem old = ReadItem(parameter);
            var exchange = new ModbusExchangeItem(item)
            {
                ReadLocalOffset = old.ReadLocalOffset,
                WriteLocalOffset = old.WriteLocalOffset,
            };
            if (parameter.VisibleName != item.ChannelName)
                ((IParameter3)parameter).SetName(set.StringTable.CreateStringRef("", "", item.ChannelName));
            WriteItem(parameter, exchange);
            RemoveIOMapping(set, item.ParamID);
            AddIOMapping(set, exchange, item);
        }

        /// <summary>Removes the exchange and its I/O mapping (the other exchanges keep their local addresses).</summary>
        public void RemoveChannelParameters(IConnector conn, IModbusExchangeItem item)
        {
            IParameterSet2 set = conn?.HostParameterSet as IParameterSet2;
            if (set == null || item == null)
                return;
            set.RemoveParameter(item.ParamID);
            RemoveIOMapping(set, item.ParamID);
        }

        /// <summary>The exchanges of the connector in the order of their parameters (LineId their row).</summary>
        public IList<IModbusExchangeItem> LoadSlaveChannels(IConnector conn)
        {
            var items = new List<IModbusExchangeItem>();
            IParameterSet set = conn?.HostParameterSet;
            if (set == null)
                return items;
            uint end = PARAM_ITEM_START_ID + MaxChannelNumber;
            for (uint id = PARAM_ITEM_START_ID; id < end; id++)
            {
                IParameter parameter = set.GetParameter(id);
                if (parameter == null || !parameter.HasSubElements)
                    continue;
                ModbusExchangeItem item = ReadItem(parameter);
                item.LineId = items.Count;
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Swaps two exchanges (their parameters and their I/O mapping take each other's ids); their local addresses go with
        /// them.
        /// </summary>
        public override void MoveChannel(IConnector conn, uint upParamID, uint downParamID)
        {
            IParameterSet2 set = conn?.HostParameterSet as IParameterSet2;
            if (set == null || !set.Contains(upParamID) || !set.Contains(downParamID))
                return;
            bool upInput = set.Contains(GetInputParamID(upParamID)), downInput = set.Contains(GetInputParamID(downParamID));
            bool upOutput = set.Contains(GetOutputParamID(upParamID)), downOutput = set.Contains(GetOutputParamID(downParamID));
            SwitchTwoParamID((IParameter21)set.GetParameter(upParamID), (IParameter21)set.GetParameter(downParamID), upParamID, downParamID);
            ModifyInputParamId(set, upParamID, downParamID, upInput, downInput);
            ModifyOutputParamID(set, upParamID, downParamID, upOutput, downOutput);
        }

        /// <summary>
        /// Gives the exchanges from that parameter on the local addresses that follow those of the exchanges before it
        /// (after an exchange was removed or the card moved to another slot).
        /// </summary>
        public void ReassignLocalAddrAfterParamID(IConnector conn, uint paramId)
        {
            IParameterSet set = conn?.HostParameterSet;
            if (set == null)
                return;
            uint read = _readLocalStart, write = _writeLocalStart;
            foreach (ModbusExchangeItem item in LoadSlaveChannels(conn))
            {
                if (item.ParamID >= paramId)
                {
                    item.ReadLocalOffset = read;
                    item.WriteLocalOffset = write;
                    WriteItem(set.GetParameter(item.ParamID), item);
                }
                read = item.ReadLocalOffset + ReadWords(item);
                write = item.WriteLocalOffset + WriteWords(item);
            }
        }

        /// <summary>
        /// Whether the exchanges may be taken (copied): each has a name, reads or writes something, and reads with a read
        /// function code and writes with a write function code.
        /// </summary>
        public bool IsLegalChannel(IList<IModbusExchangeItem> copyItems)
        {
            if (copyItems == null)
                return false;
            foreach (IModbusExchangeItem item in copyItems)
            {
                if (item == null || string.IsNullOrWhiteSpace(item.ChannelName))
                    return false;
                if (item.ReadLength <= 0 && item.WriteLength <= 0)
                    return false;
                if (item.ReadLength > 0 && !FCAccess.Instance.CheckReadAccess(item.ReadAccessType))
                    return false;
                if (item.WriteLength > 0 && !FCAccess.Instance.CheckWriteAccess(item.WriteAccessType))
                    return false;
            }
            return true;
        }

        /// <summary>The station ids of Modbus slaves (1 to 247), for devices whose description gives no range.</summary>
        public bool GetStationIdRange(IConnector conn, IModbusExchangeItem item, out int min, out int max)
        {
            min = 1;
            max = 247;
            return conn != null;
        }

        public IModbusChannelAccessTypeItem CreateModbusChannelAccessTypeItem(FCAccessType accessType)
        {
            return new ModbusChannelAccessTypeItem(accessType);
        }

        public IModbusChannelRegisterItem CreateModbusChannelRegisterItem(RegisterType registerType)
        {
            return new ModbusChannelRegisterItem(registerType);
        }

        /// <summary>
        /// Writes the checksum of the exchanges into the card's checksum parameter (CHECKSUM_PARAM_ID, when its description
        /// has one): the 16-bit sum of the numbers of every exchange's settings.
        /// </summary>
        public void AssignCheckSum(IConnector conn)
        {
            IParameter checksum = conn?.HostParameterSet?.GetParameter(CHECKSUM_PARAM_ID);
            if (checksum == null)
                return;
            uint sum = 0;
            foreach (IModbusExchangeItem item in LoadSlaveChannels(conn))
            {
                IParameter parameter = conn.HostParameterSet.GetParameter(item.ParamID);
                foreach (IDataElement member in parameter.SubElements)
                {
                    long value;
                    if (long.TryParse(member.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                        sum += (uint)value;
                    else if (IsTrue(member.Value))
                        sum += 1;
                }
            }
            checksum.Value = (sum & 0xFFFF).ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region I/O mapping

        public void RemoveAllIOMapping(IConnector conn)
        {
            IParameterSet2 set = conn?.HostParameterSet as IParameterSet2;
            if (set == null)
                return;
            uint end = PARAM_ITEM_START_ID + MaxChannelNumber;
            for (uint id = PARAM_ITEM_START_ID; id < end; id++)
                RemoveIOMapping(set, id);
        }

        public void AddExistingIOMapping(IConnector conn, bool removeExisting)
        {
            IParameterSet2 set = conn?.HostParameterSet as IParameterSet2;
            if (set == null)
                return;
            foreach (IModbusExchangeItem item in LoadSlaveChannels(conn))
            {
                if (removeExisting)
                    RemoveIOMapping(set, item.ParamID);
                AddIOMapping(set, item, null);
            }
        }

        /// <summary>The words the exchanges read (their input mapping).</summary>
        public uint GetInputIOMappingLength(IList<IModbusExchangeItem> items)
        {
            return items == null ? 0 : (uint)items.Sum(item => ReadWords(item));
        }

        /// <summary>The words the exchanges write (their output mapping).</summary>
        public uint GetOutputIOMappingLength(IList<IModbusExchangeItem> items)
        {
            return items == null ? 0 : (uint)items.Sum(item => WriteWords(item));
        }

        void AddIOMapping(IParameterSet2 set, IModbusExchangeItem item, IModbusExchangeModel model)
        {
            if (Reads(item))
                AddIOMapping(set, item, GetInputParamID(item.ParamID), item.ReadAccessType, item.ReadRemoteOffset, item.ReadLength,
                    model?.ReadRegisterType, ChannelType.Input);
            if (Writes(item))
                AddIOMapping(set, item, GetOutputParamID(item.ParamID), item.WriteAccessType, item.WriteRemoteOffset, item.WriteLength,
                    model?.WriteRegisterType, ChannelType.Output);
        }

        void AddIOMapping(IParameterSet2 set, IModbusExchangeItem item, uint id, FCAccessType accessType, uint remoteOffset, int length,
            RegisterType? registerType, ChannelType channelType)
        {
            RegisterType register = registerType ?? RegisterOf(item.RemoteDeviceType, accessType, remoteOffset);
            var param = new IOMappingParam
            {
                ParamId = id,
                ChannelName = item.ChannelName,
                RemoteDeviceType = item.RemoteDeviceType,
                AccessType = accessType,
                RegisterType = register,
                Length = length,
            };
            IParameter2 parameter = AddIOMappingParameter(set, param, channelType);
            AddIOMappingParamDesc(parameter, param, set.StringTable);
        }

        void RemoveIOMapping(IParameterSet2 set, uint paramId)
        {
            set.RemoveParameter(GetInputParamID(paramId));
            set.RemoveParameter(GetOutputParamID(paramId));
        }

        /// <summary>The remote device's mapping unit; for a device the repository doesn't know, the unit of the function code (coils: bytes of bits).</summary>
        protected override MappingUnit GetMappingUnit(string remoteDeviceType, FCAccessType fcAccessType, RegisterType registerType)
        {
            MappingUnit unit = RemoteDevRepository == null ? MappingUnit.None : base.GetMappingUnit(remoteDeviceType, fcAccessType, registerType);
            if (unit == MappingUnit.BYTE || unit == MappingUnit.WORD)
                return unit;
            return FCAccess.Instance.CheckReadOrWriteBitAccess(fcAccessType) ? MappingUnit.BYTE : MappingUnit.WORD;
        }

        RegisterType RegisterOf(string remoteDeviceType, FCAccessType accessType, uint remoteOffset)
        {
            RegisterType register = RegisterType.None;
            if (RemoteDevRepository != null)
                RemoteDevRepository.ConvertOffsetToRegister(remoteDeviceType, accessType, remoteOffset, out register, out uint _);
            return register;
        }

        #endregion

        #region items and local addresses

        static bool Reads(IModbusExchangeItem item) => item.ReadLength > 0 && FCAccess.Instance.CheckReadAccess(item.ReadAccessType);

        static bool Writes(IModbusExchangeItem item) => item.WriteLength > 0 && FCAccess.Instance.CheckWriteAccess(item.WriteAccessType);

        static uint Words(FCAccessType accessType, int length)
        {
            return (uint)(FCAccess.Instance.CheckReadOrWriteBitAccess(accessType) ? (length + WORD_BITS - 1) / WORD_BITS : length);
        }

        static uint ReadWords(IModbusExchangeItem item) => Reads(item) ? Words(item.ReadAccessType, item.ReadLength) : 0;

        static uint WriteWords(IModbusExchangeItem item) => Writes(item) ? Words(item.WriteAccessType, item.WriteLength) : 0;

        /// <summary>The first local address after the blocks the exchanges take (the block's start when none).</summary>
        uint NextLocalAddress(IList<IModbusExchangeItem> items, bool read)
        {
            uint next = read ? _readLocalStart : _writeLocalStart;
            foreach (IModbusExchangeItem item in items)
            {
                uint words = read ? ReadWords(item) : WriteWords(item);
                uint start = read ? item.ReadLocalOffset : item.WriteLocalOffset;
                if (words > 0 && start + words > next)
                    next = start + words;
            }
            return next;
        }

        void CheckParamId(IModbusExchangeItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (item.ParamID < PARAM_ITEM_START_ID || item.ParamID >= PARAM_ITEM_START_ID + MaxChannelNumber)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} is no parameter id of a data exchange", item.ParamID), nameof(item));
        }

        static void WriteItem(IParameter parameter, IModbusExchangeItem item)
        {
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_ENABLE, item.IsEnabled ? "TRUE" : "FALSE");
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_STATION_ID, item.StationId);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_REMOTE_DEVICE_TYPE, item.RemoteDeviceType ?? string.Empty);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_FCACCESS_TYPE, (int)item.ReadAccessType);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_REMOTE_OFFSET, item.ReadRemoteOffset);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_LENGTH, item.ReadLength);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_LOCAL_OFFSET, item.ReadLocalOffset);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_FCACCESS_TYPE, (int)item.WriteAccessType);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_REMOTE_OFFSET, item.WriteRemoteOffset);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_LENGTH, item.WriteLength);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_LOCAL_OFFSET, item.WriteLocalOffset);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_CYCLETIME, item.CycleTime);
            Set(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_TIMEOUT, item.Timeout);
        }

        static ModbusExchangeItem ReadItem(IParameter parameter)
        {
            return new ModbusExchangeItem
            {
                ParamID = (uint)parameter.Id,
                ChannelName = parameter.VisibleName,
                IsEnabled = IsTrue(Get(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_ENABLE)),
                StationId = (int)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_STATION_ID),
                RemoteDeviceType = Get(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_REMOTE_DEVICE_TYPE),
                ReadAccessType = (FCAccessType)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_FCACCESS_TYPE),
                ReadRemoteOffset = (uint)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_REMOTE_OFFSET),
                ReadLength = (int)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_LENGTH),
                ReadLocalOffset = (uint)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_READ_LOCAL_OFFSET),
                WriteAccessType = (FCAccessType)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_FCACCESS_TYPE),
                WriteRemoteOffset = (uint)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_REMOTE_OFFSET),
                WriteLength = (int)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_LENGTH),
                WriteLocalOffset = (uint)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_WRITE_LOCAL_OFFSET),
                CycleTime = (uint)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_CYCLETIME),
                Timeout = (uint)Number(parameter, ChannelConstants.SUBPARAM_NAME_EXCHAGE_ITEM_TIMEOUT),
            };
        }

        static void Set(IParameter parameter, string member, object value)
        {
            IDataElement element = parameter.SubElements[member];
            if (element != null)
                element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static string Get(IParameter parameter, string member)
        {
            return parameter.SubElements.Contains(member) ? parameter.SubElements[member]?.Value : null;
        }

        static long Number(IParameter parameter, string member)
        {
            long value;
            return long.TryParse(Get(parameter, member), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        static bool IsTrue(string value)
        {
            return string.Equals(value, "TRUE", StringComparison.OrdinalIgnoreCase) || value == "1";
        }

        #endregion
    }
}
