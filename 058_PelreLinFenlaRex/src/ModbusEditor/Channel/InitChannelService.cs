/*
 * Stores Modbus init channel items as parameters in a connector's host parameter set, one
 * parameter per item at the item's InitParamID, with sub-elements for function code, reserved,
 * write offset, length and init value. Create adds that parameter, Update removes it and then adds
 * it again, and Load rebuilds items by scanning a run of parameter IDs. Init must run first,
 * because the scan length is MaxInitChannelNumber and it stays 0 until Init sets it.
 * IsLegalInitChannel checks a list of items against the repository's limits for one device type.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using static PelreLin.FenlaRex.ModbusEditor.APEnvironment;
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    [TypeGuidAttribute("{B7D65EE7-269B-4AEA-BC01-9090C5447FC6}")]
    public class InitChannelService : ChannelServiceBase, IInitChannelService
    {
        protected override uint PARAM_ID_IO_MAPPING_START_ID
        {
            get
            {
                return ChannelConstants.PARAM_ID_IO_MAPPING_FIRST_ID;
            }
        }

        /// <summary>
        /// Init items use the same first ID that LoadSlaveInitChannels starts its scan from.
        /// </summary>
        protected override uint PARAM_ITEM_START_ID
        {
            get
            {
                return ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID;
            }
        }

        /// <summary>
        /// Sets how many consecutive IDs LoadSlaveInitChannels checks; while it is 0 the scan finds
        /// nothing.
        /// </summary>
        public uint MaxInitChannelNumber
        {
            get;
            protected set;
        }

        public void Init(uint maxInitNumber)
        {
            MaxInitChannelNumber = maxInitNumber;
        }

        /// <summary>
        /// Returns false and adds nothing when the host parameter set is not an IParameterSet2;
        /// otherwise it writes the item's parameter and returns true.
        /// </summary>
        public virtual bool CreateSlaveInitChannel(IConnector conn, IModbusChannelInitItem item)
        {
            IParameterSet2 hostparameterset = conn.HostParameterSet as IParameterSet2;
            if (hostparameterset == null)
            {
                return false;
            }
            CreateInitConfigParameter(hostparameterset, item);
            return true;
        }

        /// <summary>
        /// The type check here guards the unchecked cast in RemoveSingleInitChannelParameter; a
        /// mismatch leaves the set untouched.
        /// </summary>
        public virtual void UpdateSlaveInitChannel(IConnector conn, IModbusChannelInitItem newItem)
        {
            if (!(conn.HostParameterSet is IParameterSet2))
            {
                return;
            }
            // The old parameter goes first so the InitParamID is free when the rebuilt parameter
            // is added from newItem.
            RemoveSingleInitChannelParameter(conn, newItem);
            CreateSlaveInitChannel(conn, newItem);
        }

        /// <summary>
        /// Requires an IParameterSet2 host set because the cast is unchecked; an InitParamID that
        /// is not present is ignored.
        /// </summary>
        public virtual void RemoveSingleInitChannelParameter(IConnector conn, IModbusChannelInitItem item)
        {
            uint paramId = item.InitParamID;
            IParameterSet2 hostparameterset = (IParameterSet2)conn.HostParameterSet;
            if (hostparameterset.Contains(paramId))
            {
                hostparameterset.RemoveParameter(paramId);
            }
        }

        /// <summary>
        /// A null connector gives an empty list; any exception is shown through the message service
        /// and also yields an empty list.
        /// </summary>
        public virtual IList<IModbusChannelInitItem> LoadSlaveInitChannels(IConnector conn)
        {                       
            IList<IModbusChannelInitItem> items = new List<IModbusChannelInitItem>();
            if (conn == null)
            {
                return items;
            }
            try
            {
                IParameterSet2 hostparameterset = (IParameterSet2)conn.HostParameterSet;
                // Items collect here and replace the result only after the whole scan, so a
                // failure part way returns no partial list.
                IList<IModbusChannelInitItem> tempitems = new ObservableCollection<IModbusChannelInitItem>();
                
                string iecAddr = string.Empty;
                // With first ID F and MaxInitChannelNumber 3, IDs F, F+1 and F+2 are checked, and
                // missing IDs are skipped.
                for (uint paramId = ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID; paramId < ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID + MaxInitChannelNumber; ++paramId)
                {
                    if (hostparameterset.Contains(paramId))
                    {
                        IParameter param = hostparameterset.GetParameter(paramId);
                        ModbusChannelInitItem item = new ModbusChannelInitItem();
                        // Line counts only the parameters found, so with parameters at F and F+2
                        // the lines are 0 and 1.
                        item.Line = tempitems.Count;
                        item.InitParamID = paramId;
                        item.Comment = param.UserComment;
                        // Without a function code sub-element, AccessType keeps its default value.
                        if (param.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE))
                        {
                            ushort accessItemAccessType = Convert.ToUInt16(Utility.ConvertFromIECValue(param.SubElements[ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE].Value));
                            item.AccessType = (FCAccessType)accessItemAccessType;
                        }
                        uint writeOffset = 0;
                        // If the offset text does not parse, WriteOffset stays 0 and the name
                        // built below uses 0.
                        if (Utilities.Instance.TryParseUint(param.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_OFFSET].Value, out writeOffset))
                        {
                            item.WriteOffset = writeOffset;
                        }                                                                                                                                           
                        // Values are read back in base 10, matching the decimal strings
                        // CreateInitConfigParameter writes; a value above 65535 throws
                        // OverflowException and the whole load returns an empty list.
                        if (param.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH) && !string.IsNullOrEmpty(param.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH].Value))
                        {
                            item.Length = Convert.ToUInt16(Utility.ConvertFromIECValue(param.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH].Value), 10);
                        }
                        if (param.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_INIT_VALUE) && !string.IsNullOrEmpty(param.SubElements[ChannelConstants.SUBPARAM_NAME_INIT_VALUE].Value))
                        {
                            item.DefaultValue = Convert.ToUInt16(Utility.ConvertFromIECValue(param.SubElements[ChannelConstants.SUBPARAM_NAME_INIT_VALUE].Value), 10);
                        }
                        // Same name format as CreateInitConfigParameter, e.g. offset 16 gives
                        // "0x10 (=16)"; the case-insensitive match means only a real difference
                        // triggers a rename.
                        IStringRef newName = hostparameterset.StringTable.CreateStringRef("", "", string.Format("0x{0:X} (={1})", item.WriteOffset, item.WriteOffset));
                        if (!string.Equals(newName.ToString(), param.VisibleName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ((IParameter5)param).SetName(newName);
                        }
                        tempitems.Add(item);
                    }
                }
                items = tempitems;
            }
            catch (Exception ex)
            {
                Engine.MessageService.Error(ex.Message);
            }
            return items;
        }

        /// <summary>
        /// Every item is checked, and one failing check makes the result false; an empty list gives
        /// true.
        /// </summary>
        public bool IsLegalInitChannel(List<IModbusChannelInitItem> copyItems, IDeviceType deviceType)
        {
            bool isLegal = true;
            IList<FCAccessType> permittedFCAccessTypes = RemoteDevRepository.GetInitFCAccessTypes(deviceType.DevType);
            foreach (IModbusChannelInitItem item in copyItems)
            {
                //check legality - FCAccessType
                if (!permittedFCAccessTypes.Contains(item.AccessType))
                {
                    isLegal = false;
                }
                //check legality - DefaultValue
                int accessItemMaxDefaultValue = 0;
                // The upper bound on the init value depends on the item's access type.
                accessItemMaxDefaultValue = RemoteDevRepository.GetInitChannelMaxDefaultValue(item.AccessType);
                if (item.DefaultValue > accessItemMaxDefaultValue ||
                    item.DefaultValue < 0)
                {
                    isLegal = false;
                }
                // Offset, length and address range checks run only for access types that write.
                if (FCAccess.Instance.CheckWriteAccess(item.AccessType))
                {
                    uint accessItemLocalAddress = 0;
                    RegisterType accessItemRegisterType = RegisterType.None;
                    // If the offset maps to no register, the remaining checks for this item are
                    // skipped, because they need the register type and local address.
                    if (!RemoteDevRepository.ConvertOffsetToRegister(deviceType.DevType, item.AccessType, item.WriteOffset, out accessItemRegisterType, out accessItemLocalAddress))
                    {
                        isLegal = false;
                        continue;
                    }
                    int maxLengthLimitation, minLengthLimitation;
                    RemoteDevRepository.GetLengthLimitation(deviceType.DevType, item.AccessType, out minLengthLimitation, out maxLengthLimitation);
                    if (item.Length < minLengthLimitation || item.Length > maxLengthLimitation)
                    {
                        isLegal = false;
                        // A length outside the limits also skips the address check, which would
                        // use that length.
                        continue;
                    }
                    uint deviceMaxAddress = 0;
                    deviceMaxAddress = RemoteDevRepository.GetDeviceMaxAddress(deviceType.DevType, accessItemRegisterType);
                    // A device maximum of 0 means no address limit. Otherwise, local address 100
                    // with length 10 ends at 109, which passes for a maximum of 110 and fails for
                    // 109. The long cast stops the sum wrapping as uint, e.g. address 0 with
                    // length 0 gives -1.
                    if (deviceMaxAddress != 0 && ((long)accessItemLocalAddress + item.Length - 1) >= deviceMaxAddress)
                    {
                        isLegal = false;
                    }
                }
            }
            return isLegal;
        }

        /// <summary>
        /// Adds the parameter at item.InitParamID, with the offset as its visible name and a fixed
        /// variable name, and writes each field as a decimal string that LoadSlaveInitChannels
        /// parses back. The reserved sub-element always gets the default constant and is never read
        /// on load.
        /// </summary>
        protected virtual IParameter5 CreateInitConfigParameter(IParameterSet2 parameterset, IModbusChannelInitItem item)
        {
            IStringTable stable = parameterset.StringTable;
            IStringRef stringref = stable.CreateStringRef("", "", string.Format("0x{0:X} (={1})", item.WriteOffset, item.WriteOffset));
            IStringRef variablename = stable.CreateStringRef("", "", ChannelConstants.PARAM_NAME_CHANNEL_INIT_CONFIG);
            IParameter5 op = (IParameter5)parameterset.AddParameter(item.InitParamID, stringref,
                    variablename,
                    AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None,
                    ChannelConstants.PARAM_TYPE_LOCAL_AS_CHANNEL_INIT, null);

            // The enum is stored as its integer value, which LoadSlaveInitChannels casts back to
            // FCAccessType.
            op.SubElements[ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE].Value = ((int)item.AccessType).ToString();
            op.SubElements[ChannelConstants.SUBPARAM_NAME_RESERVED].Value = ChannelConstants.DEFAULT_RESERVED.ToString();
            op.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_OFFSET].Value = item.WriteOffset.ToString();
            op.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH].Value = item.Length.ToString();
            op.SubElements[ChannelConstants.SUBPARAM_NAME_INIT_VALUE].Value = item.DefaultValue.ToString();
            op.UserComment = item.Comment;
            return op;
        }
    }
}
