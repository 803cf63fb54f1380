/*
 * Reorders and creates the parameters behind Modbus channels in a device's host parameter set.
 * Each channel's configuration parameter ID maps to three IO mapping parameter IDs (trigger, input
 * and output) through fixed arithmetic over two start IDs that subclasses supply. Moving a channel
 * means swapping parameter IDs between two channels, routed through reserved unused IDs so no two
 * parameters share an ID mid-swap. Input and output IDs move depending on whether each channel's
 * function code reads or writes. Mapping parameters are built as BYTE or WORD arrays chosen
 * through RemoteDevRepository, and GetRegisterMapping captures IEC address mappings in the shape
 * that ApplyMapping writes back.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// IO映射参数
    /// </summary>
    public struct IOMappingParam
    {
        /// <summary>
        /// 参数ID
        /// </summary>
        public uint ParamId { get; set; }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName { get; set; }

        /// <summary>
        /// 远端设备类型
        /// </summary>
        public string RemoteDeviceType { get; set; }

        /// <summary>
        /// 功能码读写属性
        /// </summary>
        public FCAccessType AccessType { get; set; }

        /// <summary>
        /// 寄存器类型
        /// </summary>
        public RegisterType RegisterType { get; set; }

        /// <summary>
        /// 参数个数
        /// </summary>
        public int Length { get; set; }
    }

    /// <summary>
    /// Subclasses must define both start IDs, since every derived ID depends on them, and
    /// RemoteDevRepository must be assigned before GetMappingUnit or AddIOMappingParameter runs.
    /// </summary>
    public abstract class ChannelServiceBase
    {
        // 映射类型所需的位个数
        protected static readonly int BYTE_LENGTH = 8;
        protected static readonly int WORD_LENGTH = 16;

        /// <summary>
        /// Each channel reserves three consecutive mapping IDs: the trigger at offset 0, input at
        /// IO_MAPPING_INPUT (1) and output at IO_MAPPING_OUTPUT (2), so neighbouring channels never
        /// overlap.
        /// </summary>
        protected static readonly uint IO_MAPPING_INTERVAL = 3u;

        protected static readonly uint IO_MAPPING_INPUT = 1u;

        protected static readonly uint IO_MAPPING_OUTPUT = 2u;

        /// <summary>
        /// Configuration ID of the first channel item; a channel's position is its ID minus this
        /// value.
        /// </summary>
        protected abstract uint PARAM_ITEM_START_ID { get; }

        /// <summary>
        /// Trigger ID of the first channel; its input and output IDs follow directly after it.
        /// </summary>
        protected abstract uint PARAM_ID_IO_MAPPING_START_ID { get; }

        /// <summary>
        /// Used only by GetMappingUnit to choose between byte and word mapping.
        /// </summary>
        public IRemoteDevRepository RemoteDevRepository { get; set; }

        /// <summary>
        /// 如果是对通道进行上移或者下移操作，需要重新改变IO映射参数顺序
        /// </summary>
        public virtual void MoveChannel(IConnector conn, uint upParamID, uint downParamID)
        {
            // A missing connector, or a host set that is not IParameterSet2, makes the move a
            // silent no-op.
            if (conn == null)
            {
                return;
            }

            IParameterSet2 hostParameterSet = conn.HostParameterSet as IParameterSet2;
            if (hostParameterSet == null)
            {
                return;
            }

            // A null from GetParameter survives the cast, so the swap runs only when both channels
            // exist; only the configuration IDs move here, while trigger, input and output IDs are
            // moved by the Modify methods.
            IParameter21 upParameter = (IParameter21)hostParameterSet.GetParameter(upParamID);
            IParameter21 downParameter = (IParameter21)hostParameterSet.GetParameter(downParamID);
            if (upParameter != null && downParameter != null)
            {
                SwitchTwoParamID(upParameter, downParameter, upParamID, downParamID);
            }
        }

        /// <summary>
        /// 获取通道的访问权限类型
        /// </summary>
        protected virtual FCAccessType GetParamAccessType(IParameter21 parameter)
        {
            // A null parameter is treated as reading holding registers.
            if (parameter == null)
            {
                return FCAccessType.ReadHoldingRegisters;
            }

            // A fresh item supplies the default access type, which is returned when the parameter
            // has no function-code sub-element.
            ModbusChannelItem channelItem = new ModbusChannelItem();

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE))
            {
                // Parsed with invariant culture; Convert throws on non-numeric or out-of-range
                // text, and any ushort value is cast to the enum without a range check.
                ushort fcValue = Convert.ToUInt16(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE].Value, System.Globalization.CultureInfo.InvariantCulture);
                channelItem.AccessType = (FCAccessType)fcValue;
            }

            return channelItem.AccessType;
        }

        protected virtual void ModifyInputParamID(IParameterSet2 parameterSet, uint upParamID, uint downParamID, FCAccessType upItemAccessType, FCAccessType downItemAccessType)
        {
            // Function codes that FCAccess reports as readable own an input mapping parameter; the
            // bool overload decides how to move it.
            bool isUpItemReadAccessType = FCAccess.Instance.CheckReadAccess(upItemAccessType);
            bool isDownItemReadAccessType = FCAccess.Instance.CheckReadAccess(downItemAccessType);
            ModifyInputParamId(parameterSet, upParamID, downParamID, isUpItemReadAccessType, isDownItemReadAccessType);
        }

        protected virtual void ModifyInputParamId(IParameterSet2 parameterSet, uint upParamID, uint downParamID, bool isUpItemReadAccessType, bool isDownItemReadAccessType)
        {
            if (parameterSet == null)
            {
                return;
            }

            // Input IDs come from the channel IDs: with an item start of 100 and a mapping start
            // of 1000, channel 102 has input ID (102 - 100) * 3 + 1000 + 1 = 1007.
            uint inputParamID = GetInputParamID(upParamID);
            uint downInputParamID = GetInputParamID(downParamID);

            IParameter21 upItemInputParameter = (IParameter21)parameterSet.GetParameter(inputParamID);
            IParameter21 downItemInputParameter = (IParameter21)parameterSet.GetParameter(downInputParamID);

            // If both are readable, the two input IDs are swapped. If only one is readable, its
            // input parameter is renamed straight to the other channel's input ID with no
            // temporary ID. If neither is readable, nothing moves.
            if (isUpItemReadAccessType == true)
            {
                if (isDownItemReadAccessType == true)
                {
                    SwitchTwoParamID(upItemInputParameter, downItemInputParameter, inputParamID, downInputParamID);
                }
                else
                {
                    upItemInputParameter.SetParameterId(downInputParamID);
                }
            }
            else
            {
                if (isDownItemReadAccessType == true)
                {
                    downItemInputParameter.SetParameterId(inputParamID);
                }
            }
        }

        protected virtual void ModifyOutputParamID(IParameterSet2 parameterSet, uint upParamID, uint downParamID, FCAccessType upItemAccessType, FCAccessType downItemAccessType)
        {
            // Function codes that FCAccess reports as writable own an output mapping parameter;
            // the bool overload moves it.
            bool isUpItemWriteAccessType = FCAccess.Instance.CheckWriteAccess(upItemAccessType);
            bool isDownItemWriteAccessType = FCAccess.Instance.CheckWriteAccess(downItemAccessType);
            ModifyOutputParamID(parameterSet, upParamID, downParamID, isUpItemWriteAccessType, isDownItemWriteAccessType);
        }

        protected virtual void ModifyOutputParamID(IParameterSet2 parameterSet, uint upParamID, uint downParamID, bool isUpItemWriteAccessType, bool isDownItemWriteAccessType)
        {
            if (parameterSet == null)
            {
                return;
            }

            uint outputParamID = GetOutputParamID(upParamID);
            uint downOutputParamID = GetOutputParamID(downParamID);

            IParameter21 upItemOutputParameter = (IParameter21)parameterSet.GetParameter(outputParamID);
            IParameter21 downItemOutputParameter = (IParameter21)parameterSet.GetParameter(downOutputParamID);

            // These are the same four cases as for inputs. If both are writable, they are swapped.
            // If only one is, its output parameter takes the other channel's output ID. If neither
            // is, both are left alone.
            if (isUpItemWriteAccessType == true)
            {
                if (isDownItemWriteAccessType == true)
                {
                    SwitchTwoParamID(upItemOutputParameter, downItemOutputParameter, outputParamID, downOutputParamID);
                }
                else
                {
                    upItemOutputParameter.SetParameterId(downOutputParamID);
                }
            }
            else
            {
                if (isDownItemWriteAccessType == true)
                {
                    downItemOutputParameter.SetParameterId(outputParamID);
                }
            }
        }

        protected virtual void ModifyTriggerParamID(IParameterSet2 parameterSet, uint upParamID, uint downParamID)
        {
            if (parameterSet == null)
            {
                return;
            }

            // 重新设置参数ID，这里如果需要重新设置参数ID，则需要一个没有用过的ID，否则重复ID会导致冲突
            // 由于保留ID系统有使用，这里可以把UP_ID、DOWN_ID这两个没有用过的使用为保留ID

            uint upTriggerParamID = GetTriggerParamId(upParamID);
            // Each trigger that exists is first parked on its own reserved ID, which frees both
            // trigger slots before either is reused.
            IParameter21 upTriggerParameter = (IParameter21)parameterSet.GetParameter(upTriggerParamID);
            if (upTriggerParameter != null)
            {
                upTriggerParameter.SetParameterId(ChannelConstants.PARAM_ID_UNUSED_TRIGGER_UP_ID);
            }

            uint downTriggerParamID = GetTriggerParamId(downParamID);
            IParameter21 downTriggerParameter = (IParameter21)parameterSet.GetParameter(downTriggerParamID);
            if (downTriggerParameter != null)
            {
                downTriggerParameter.SetParameterId(ChannelConstants.PARAM_ID_UNUSED_TRIGGER_DOWN_ID);
            }

            // Each parked trigger then takes the other channel's original slot. Example: triggers
            // 1003 and 1006 go to UP and DOWN, then UP becomes 1006 and DOWN becomes 1003. The
            // null checks skip a side whose trigger was not found, so a lone trigger simply moves
            // across.
            if (parameterSet.Contains(ChannelConstants.PARAM_ID_UNUSED_TRIGGER_UP_ID) == true)
            {
                if (upTriggerParameter != null)
                {
                    upTriggerParameter.SetParameterId(downTriggerParamID);
                }
            }

            if (parameterSet.Contains(ChannelConstants.PARAM_ID_UNUSED_TRIGGER_DOWN_ID) == true)
            {
                if (downTriggerParameter != null)
                {
                    downTriggerParameter.SetParameterId(upTriggerParamID);
                }
            }
        }

        /// <summary>
        /// 交换两个参数的参数ID
        /// </summary>
        protected virtual void SwitchTwoParamID(IParameter21 upParameter, IParameter21 downParameter, uint upParamID, uint downParamID)
        {
            // A null on either side leaves both IDs unchanged.
            if (upParameter == null || downParameter == null)
            {
                return;
            }

            // The up parameter leaves its ID first so no two parameters ever hold one ID. With up
            // at 10 and down at 11, up goes to the reserved ID, down takes 10, then up takes 11.
            // The passed IDs must be the parameters' current IDs, because they are not read back.
            long temporaryID = ChannelConstants.PARAM_ID_UNUSED_INIT_ITEM_ID;

            upParameter.SetParameterId(temporaryID);

            downParameter.SetParameterId(upParamID);
            upParameter.SetParameterId(downParamID);
        }

        protected virtual IParameter2 AddIOMappingParameter(IParameterSet2 parameterSet, IOMappingParam param, ChannelType channelType)
        {
            if (parameterSet == null)
            {
                return null;
            }

            IStringTable stringTable = parameterSet.StringTable;

            IStringRef nameRef = stringTable.CreateStringRef("", "", param.ChannelName);

            string text = FCAccess.Instance.GetAccessTypeText(param.AccessType, false);
            IStringRef fcAccessRef = stringTable.CreateStringRef("", "", text);


            // The data type follows the remote device's mapping unit; a unit other than BYTE or
            // WORD yields no type, and nothing is added.
            MappingUnit mappingUnit = GetMappingUnit(param.RemoteDeviceType, param.AccessType, param.RegisterType);
            string mappingType = GetMappingType(param.Length, mappingUnit);
            if (string.IsNullOrWhiteSpace(mappingType))
            {
                return null;
            }

            // Removing the old parameter first makes the call replace it rather than add a second
            // one with the same ID.
            if (parameterSet.Contains(param.ParamId) == true)
            {
                parameterSet.RemoveParameter(param.ParamId);
            }

            IParameter2 parameter = (IParameter2)parameterSet.AddParameter(param.ParamId, nameRef, fcAccessRef, AccessRight.ReadWrite, AccessRight.ReadWrite, channelType, mappingType, (IParameterSection)null);

            return parameter;
        }

        protected virtual void AddIOMappingParamDesc(IParameter2 parameter, IOMappingParam param, IStringTable stringTable)
        {
            if (parameter == null || stringTable == null)
            {
                return;
            }

            MappingUnit mappingUnit = GetMappingUnit(param.RemoteDeviceType, param.AccessType, param.RegisterType);
            // In byte mode each channel is one bit: bit i lives in byte i / 8 at position i % 8
            // and gets an empty description. For Length 10, that covers bits 0-7 of byte 0 and
            // bits 0-1 of byte 1.
            if (mappingUnit == MappingUnit.BYTE)
            {
                for (ushort index = 0; index < param.Length; index++)
                {
                    IStringRef description = stringTable.CreateStringRef("", "", "");

                    IDataElement4 subElement = parameter.SubElements[index / BYTE_LENGTH] as IDataElement4;
                    if (subElement != null && subElement.HasSubElements == true)
                    {
                        IDataElement4 dataElement = subElement.SubElements[index % BYTE_LENGTH] as IDataElement4;
                        if (dataElement != null)
                        {
                            dataElement.SetDescription(description);
                        }
                    }
                }

                // Length is rounded up to whole bytes, and the leftover bits of the last byte get
                // AccessRight.None. For Length 10, byteLength is 2, so bits 10-15 (byte 1, bits
                // 2-7) are disabled; a multiple of 8 leaves none.
                int byteLength = (param.Length + 7) / BYTE_LENGTH;
                for (int index = param.Length; index < byteLength * 8; index++)
                {
                    IDataElement4 subElement = parameter.SubElements[index / BYTE_LENGTH] as IDataElement4;
                    if (subElement != null && subElement.HasSubElements == true)
                    {
                        // Bit elements that do not implement IDataElement8 are skipped.
                        IDataElement8 dataElement = subElement.SubElements[index % BYTE_LENGTH] as IDataElement8;
                        if (dataElement != null)
                        {
                            dataElement.SetAccessRight(false, AccessRight.None);
                        }
                    }
                }
            }
            else if(mappingUnit == MappingUnit.WORD)
            {
                // In word mode, each of the Length words and every bit inside it gets an empty
                // description; other units leave the parameter untouched.
                for (ushort index = 0; index < param.Length; index++)
                {
                    IStringRef description = stringTable.CreateStringRef("", "", "");

                    IDataElement4 subElement = parameter.SubElements[index] as IDataElement4;
                    if (subElement != null)
                    {
                        subElement.SetDescription(description);
                        if (subElement.HasSubElements == true)
                        {
                            foreach (IDataElement4 dataElement in subElement.SubElements)
                            {
                                if (dataElement != null)
                                {
                                    dataElement.SetDescription(stringTable.CreateStringRef("", "", ""));
                                }
                            }
                        }
                    }
                }
            }
        }

        protected virtual RegisterIOMapping GetRegisterMapping(IParameter ioParam, int bitSize)
        {
            if (ioParam == null)
            {
                return null;
            }

            // The snapshot records the array's own mapping, each register's mapping and the first
            // bitSize bit mappings of every register, indexed [register, bit]. Each register must
            // have at least bitSize sub-elements.
            RegisterIOMapping registerIOMapping = new RegisterIOMapping();

            registerIOMapping.bitSize = bitSize;
            registerIOMapping.mapping = ioParam.IoMapping;
            registerIOMapping.registerCount = ioParam.SubElements.Count;
            registerIOMapping.registerMapping = new IIoMapping[registerIOMapping.registerCount];
            registerIOMapping.bitMapping = new IIoMapping[registerIOMapping.registerCount, bitSize];

            for (int registerIndex = 0; registerIndex < registerIOMapping.registerCount; registerIndex++)
            {
                registerIOMapping.registerMapping[registerIndex] = ioParam.SubElements[registerIndex].IoMapping;

                for (int bitIndex = 0; bitIndex < bitSize; bitIndex++)
                {
                    registerIOMapping.bitMapping[registerIndex, bitIndex] = ioParam.SubElements[registerIndex].SubElements[bitIndex].IoMapping;
                }
            }

            return registerIOMapping;
        }

        protected virtual void ApplyMapping(IParameter ioParam, RegisterIOMapping mapping)
        {
            if (ioParam == null || mapping == null)
            {
                return;
            }

            ApplyIOMapping(ioParam, mapping.mapping);

            // True when the saved array-level mapping has a manual IEC address.
            bool isAutoArrayBit = mapping.mapping != null && mapping.mapping.AutomaticIecAddress == false;

            // If the saved first register has a manual address and the array does not, that
            // address moves onto the whole array, and register and bit mappings are not restored.
            if (mapping.registerMapping.Length > 0 && mapping.registerMapping[0].AutomaticIecAddress == false && isAutoArrayBit == false)
            {
                ioParam.IoMapping.AutomaticIecAddress = false;
                ioParam.IoMapping.IecAddress = mapping.registerMapping[0].IecAddress;
                return;
            }

            // Only registers present in both the snapshot and the current parameter are restored.
            // A snapshot of 4 registers applied to a parameter with 3 restores 3, and extra
            // current registers are left as they are.
            int rowLength = (mapping.registerCount < ioParam.SubElements.Count ? mapping.registerCount : ioParam.SubElements.Count);
            for (int registerIndex = 0; registerIndex < rowLength; registerIndex++)
            {
                if (registerIndex < mapping.registerMapping.Length)
                {
                    ApplyIOMapping(ioParam.SubElements[registerIndex], mapping.registerMapping[registerIndex]);
                }

                for (int bitIndex = 0; bitIndex < mapping.bitSize; bitIndex++)
                {
                    // A manual address on bit 0 of register 0 is lifted to the array, and the
                    // saved bit is switched to automatic before it is applied; this changes the
                    // caller's snapshot.
                    if (registerIndex == 0 && bitIndex == 0 && isAutoArrayBit == false && mapping.bitMapping[registerIndex, bitIndex].AutomaticIecAddress == false)
                    {
                        ioParam.IoMapping.AutomaticIecAddress = false;
                        ioParam.IoMapping.IecAddress = mapping.bitMapping[registerIndex, bitIndex].IecAddress;

                        // 保证设置了寄存器的映射地址时，位映射地址自动设置
                        mapping.bitMapping[registerIndex, bitIndex].AutomaticIecAddress = true;
                    }

                    // Every restored register must have at least mapping.bitSize bit elements.
                    ApplyIOMapping(ioParam.SubElements[registerIndex].SubElements[bitIndex], mapping.bitMapping[registerIndex, bitIndex]);
                }
            }
        }

        protected virtual void ApplyIOMapping(IDataElement dataElement, IIoMapping mapping)
        {
            if (dataElement == null || mapping == null)
            {
                return;
            }

            // The automatic flag is always copied, but a saved address only when it is manual.
            dataElement.IoMapping.AutomaticIecAddress = mapping.AutomaticIecAddress;
            if (mapping.AutomaticIecAddress == false)
            {
                dataElement.IoMapping.IecAddress = mapping.IecAddress;
            }

            // For automatic addresses, only the first saved variable mapping is added back.
            if (mapping.AutomaticIecAddress == true && mapping.VariableMappings.Count > 0)
            {
                dataElement.IoMapping.VariableMappings.AddMapping(mapping.VariableMappings[0].Variable, mapping.VariableMappings[0].CreateVariable);
            }
        }

        protected virtual MappingUnit GetMappingUnit(string remoteDeviceType, FCAccessType fcAccessType, RegisterType registerType)
        {
            // The register type is passed as its enum description text, so the repository lookup
            // depends on those descriptions.
            return RemoteDevRepository.GetDeviceMappingUnit(remoteDeviceType, fcAccessType, PelreLin.FenlaRex.ModbusEditor.Common.Utility.GetEnumDescription(registerType, true));
        }

        protected virtual string GetMappingType(int length, MappingUnit mappingUnit)
        {
            string result = null;
            switch (mappingUnit)
            {
                case MappingUnit.BYTE:
                    // Byte mode packs eight channels into a byte, rounding up: length 10 gives 2
                    // bytes and "std:ARRAY[0..1] OF BYTE". Word mode uses one word per channel, so
                    // length 4 gives ARRAY[0..3]. A length of 0 gives an upper bound of -1, and
                    // other units return null.
                    int byteLength = (length + BYTE_LENGTH - 1) / BYTE_LENGTH;
                    result = string.Format("std:ARRAY[0..{0}] OF BYTE", (byteLength - 1).ToString());
                    break;
                case MappingUnit.WORD:
                    result = string.Format("std:ARRAY[0..{0}] OF WORD", (length - 1).ToString());
                    break;
                default:
                    break;
            }
            return result;
        }

        protected virtual uint GetTriggerParamId(uint configParamId)
        {
            // The channel's offset from PARAM_ITEM_START_ID is multiplied by 3 and added to the
            // mapping start: with starts 100 and 1000, channel 101 gives 1003. An ID below the
            // item start wraps in unchecked uint arithmetic.
            return (configParamId - PARAM_ITEM_START_ID) * IO_MAPPING_INTERVAL + PARAM_ID_IO_MAPPING_START_ID;
        }

        protected virtual uint GetInputParamID(uint configParamId)
        {
            // The input ID sits one above the trigger, e.g. 1004 for channel 101.
            return (configParamId - PARAM_ITEM_START_ID) * IO_MAPPING_INTERVAL + PARAM_ID_IO_MAPPING_START_ID + IO_MAPPING_INPUT;
        }

        protected virtual uint GetOutputParamID(uint configParamId)
        {
            // The output ID sits two above the trigger, e.g. 1005 for channel 101.
            return (configParamId - PARAM_ITEM_START_ID) * IO_MAPPING_INTERVAL + PARAM_ID_IO_MAPPING_START_ID + IO_MAPPING_OUTPUT;
        }
    }
}
