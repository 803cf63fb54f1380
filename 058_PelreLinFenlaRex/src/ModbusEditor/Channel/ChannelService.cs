/*
 * Reads and writes Modbus channel settings in a device connector's host parameter set. Each
 * channel has a packed config parameter at its own ID, plus dependent parameters whose IDs are
 * derived from that ID: a trigger bit that exists only for rising-edge triggering, an input
 * IO-mapping parameter when the function code reads, and an output one when it writes.
 * CreateSlaveChannel, UpdateSlaveChannel, RemoveChannelParameters and MoveChannel keep those
 * dependents in step with the config parameter. LoadSlaveChannels rebuilds channel items by
 * scanning config IDs, bounded by the limit Init sets, so Init has to run before loading.
 * IsLegalChannel checks copied items against a target device's function codes, length limits and
 * address range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.ModbusEditor.APEnvironment;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// 設備類別的Channel管理類別。根據設備類別的不同，
    /// 讀寫網路Configuration中對應的Channel參數。
    /// </summary>
    [TypeGuid("{0B5A3BA5-109A-4169-B24B-8F1B62D1C68C}")]
    public class ChannelService : ChannelServiceBase, IChannelService
    {
        /// <summary>
        /// 最大Channel數量
        /// </summary>
        public uint MaxChannelNumber { get; protected set; }

        /// <summary>
        /// 初始化Channel服務
        /// </summary>
        /// <param name="maxNumber">最大Channel數量</param>
        public void Init(uint maxNumber)
        {
            // Sets how many config IDs LoadSlaveChannels scans from PARAM_ITEM_START_ID. Until
            // this is called the value stays 0, and loading then returns an empty list.
            this.MaxChannelNumber = maxNumber;
        }

        /// <summary>
        /// 對Channel進行上移、下移相應Channel（包括觸發參數和IO映射參數）的ID
        /// </summary>
        /// <param name="conn">設備連接器</param>
        /// <param name="upParamID">向上移動的參數ID</param>
        /// <param name="downParamID">向下移動的參數ID</param>
        public override void MoveChannel(IConnector conn, uint upParamID, uint downParamID)
        {
            // Each guard here ends the move silently: a null connector, a parameter set that is
            // not IParameterSet2, or either ID missing all leave every parameter as it was.
            if (conn == null)
            {
                return;
            }
            IParameterSet2 iParameterSet = conn.HostParameterSet as IParameterSet2;

            if (iParameterSet == null)
            {
                return;
            }
            IParameter21 param1 = (IParameter21)iParameterSet.GetParameter(upParamID);
            IParameter21 param2 = (IParameter21)iParameterSet.GetParameter(downParamID);

            if (param1 != null && param2 != null)
            {
                // 交換參數ID
                this.SwitchTwoParamID(param1, param2, upParamID, downParamID);

                // 根據新的參數ID調整相應的觸發參數、輸入參數和輸出參數的ID
                FCAccessType type1 = this.GetParamAccessType(param1);
                // Access types are read only after the swap, so each one belongs to the parameter
                // now at its new ID. The three calls then hand both IDs and both types to the
                // base-class helpers, which renumber the trigger, input and output parameters to
                // follow their config parameters.
                FCAccessType type2 = this.GetParamAccessType(param2);
                this.ModifyTriggerParamID(iParameterSet, upParamID, downParamID);
                this.ModifyInputParamID(iParameterSet, upParamID, downParamID, type1, type2);
                this.ModifyOutputParamID(iParameterSet, upParamID, downParamID, type1, type2);
            }
        }

        /// <summary>
        /// 创建从站配置通道
        /// </summary>
        /// <param name="conn">组态IO</param>
        /// <param name="item">配置信息</param>
        /// <param name="deviceType">远程设备类型</param>
        /// <returns></returns>
        public virtual bool CreateSlaveChannel(IConnector conn, IModbusChannelModel item, IDeviceType deviceType)
        {
            // Returns false only when the host parameter set is not IParameterSet2. Otherwise it
            // returns true after creating the config parameter first and then the trigger and IO
            // parameters derived from item.ParamID.
            IParameterSet2 ipps = conn.HostParameterSet as IParameterSet2;
            if (ipps == null)
                return false;

            //处理配置参数
            this.CreateConfigParameter(ipps, item);

            //处理变量参数
            this.AddIOParameters(ipps, item, deviceType);

            return true;
        }

        /// <summary>
        /// 移除Channel参数
        /// </summary>
        /// <param name="conn">设备连接器</param>
        /// <param name="item">Channel行对象</param>
        public virtual void RemoveChannelParameters(IConnector conn, IModbusChannelItem item)
        {
            // The trigger, input and output IDs are all derived from this config ID, so one
            // channel item is enough to locate every parameter belonging to the channel.
            uint paramId = item.ParamID;
            // This is a direct cast, unlike the 'as' casts elsewhere, so a parameter set that is
            // not IParameterSet2 raises InvalidCastException instead of returning.
            IParameterSet2 iParameterSet = (IParameterSet2)conn.HostParameterSet;

            //删除Item参数
            if (iParameterSet.Contains(paramId))
            {
                iParameterSet.RemoveParameter(paramId);
            }

            //删除TriggerParam：该参数要根据逻辑规则才会存在
            uint triggerParamId = GetTriggerParamId(paramId);
            // The trigger parameter exists only for rising-edge channels, and the input and output
            // parameters exist only for function codes with that direction. Each removal is
            // therefore guarded by Contains, and a channel that lacks some of them is still
            // cleaned up.
            if (iParameterSet.Contains(triggerParamId))
            {
                iParameterSet.RemoveParameter(triggerParamId);
            }

            //删除IN参数
            uint paramID_In = GetInputParamID(paramId);
            if (iParameterSet.Contains(paramID_In))
            {
                iParameterSet.RemoveParameter(paramID_In);
            }

            //删除OUT参数
            uint paramID_Out = GetOutputParamID(paramId);
            if (iParameterSet.Contains(paramID_Out))
            {
                iParameterSet.RemoveParameter(paramID_Out);
            }
        }

        /// <summary>
        /// 修改Channel行数据
        /// </summary>
        /// <param name="conn">设备连接器</param>
        /// <param name="newItem">新的配置项</param>
        /// <param name="deviceType">远程设备类型</param>
        public virtual void UpdateSlaveChannel(IConnector conn, IModbusChannelModel newItem, IDeviceType deviceType)
        {
            // The list stays empty and only feeds LineId, so the reloaded old item always gets
            // LineId 0.
            IList<IModbusChannelItem> items = new List<IModbusChannelItem>();
            IParameterSet2 pps = conn.HostParameterSet as IParameterSet2;
            IParameter param = conn.HostParameterSet.GetParameter(newItem.ParamID);
            // The old state has to be captured from the stored config parameter before
            // UpdateConfigParameter overwrites its sub-elements. Reading it afterwards would make
            // the old and new access types and lengths identical, and no direction would be
            // rebuilt.
            ModbusChannelItem oldItem = this.LoadSingleChannelConfigData(param, items, newItem.ParamID);

            //1. 修改Config参数、trigger参数
            this.UpdateConfigParameter(pps, param, newItem);
            // The trigger parameter is reconciled against the new trigger type before the IO
            // parameters: it is created or kept for rising edge and removed for any other type.
            this.UpdateTriggerParameters(pps, newItem);

            ////功能码为5、6、15、16时,处理读写bit
            bool dataTypeAccessOld = FCAccess.Instance.CheckReadOrWriteBitAccess(oldItem.AccessType);
            // These flags record whether the old and new function codes belong to the bit-access
            // group. A change between groups, as in the word-to-bit example below, forces the IO
            // parameters to be rebuilt instead of just resized.
            bool dataTypeAccessNew = FCAccess.Instance.CheckReadOrWriteBitAccess(newItem.AccessType);

            //2.读方向参数处理
            bool oldReadAccess = FCAccess.Instance.CheckReadAccess(oldItem.AccessType);
            bool newReadAccess = FCAccess.Instance.CheckReadAccess(newItem.AccessType);
            bool oldWriteAccess = FCAccess.Instance.CheckWriteAccess(oldItem.AccessType);
            bool newWriteAccess = FCAccess.Instance.CheckWriteAccess(newItem.AccessType);
            long paraIdIn = GetInputParamID(oldItem.ParamID);
            // The config ID does not change during an update, so these input and output IDs are
            // the same for the old and the new item.
            long paraIdOut = GetOutputParamID(oldItem.ParamID);

            //说明：不支持修改某Modbus参数为不支持某类型的方向类型
            //原本的功能码支持通信方向且新的功能码不支持通信方向则删除之前的通道数据
            if (oldReadAccess && !newReadAccess)
            {
                // Read direction has four outcomes. Losing read access removes the input
                // parameter. Gaining it, or having no input parameter, creates one. A change of
                // bit/word group recreates it without carrying the mapping over. A changed length
                // within the same group recreates it and reapplies the old mapping. In any other
                // case the parameter is kept as it is.
                pps.RemoveParameter(paraIdIn);
            }
            else if (newReadAccess)  //若新的功能允许此方向
            {
                IParameter2 oldInParam = pps.GetParameter(paraIdIn) as IParameter2;

                ////  如果原有的功能码不支持读、则需要重新创建Param（但是IoMapping不为空）
                if (!oldReadAccess || oldInParam == null)
                {
                    // This covers both a function code that newly allows reading and a stored
                    // input parameter that is absent although the old code allowed reading.
                    AddInputParameter(pps, newItem, deviceType);
                }
                //  若原有功能码支持读
                else
                {
                    //① 若功能码支持的类型做了更改，需要重新调整IoMapping和DataType
                    //例如从功能码3修改为功能码5：这会从Word类型变为Bit类型
                    if (dataTypeAccessOld != dataTypeAccessNew)
                    {
                        ////remove old param
                        pps.RemoveParameter(paraIdIn);

                        ////add new parameter
                        AddInputParameter(pps, newItem, deviceType);
                    }
                    else  //② 若支持的类型未做更改
                    {
                        //a.因为BIT或是WORD类型导致的设备IN参数的长度修改
                        if (oldItem.ReadLength != newItem.ReadLength)
                        {
                            //注意：这里必须记录旧的IOMapping，然后remove旧的IN变量，再创建新的IN变量
                            //如果在remove之后查询IOMapping，参数不存在将无法查看IOMapping信息
                            RegisterIOMapping oldIoMapping = this.GetRegisterMapping(oldInParam, dataTypeAccessNew ? ChannelServiceBase.BYTE_LENGTH : ChannelServiceBase.WORD_LENGTH);

                            ////modify InPara IoMapping param
                            pps.RemoveParameter(paraIdIn);
                            // The new parameter reuses paraIdIn, so it is looked up by the same ID
                            // right after it is added. The captured mapping, read with a width
                            // chosen from the new group (BYTE_LENGTH for bit access, WORD_LENGTH
                            // otherwise), is applied to it.
                            AddInputParameter(pps, newItem, deviceType);

                            ////映射新创建的变量
                            IParameter2 newInParam = pps.GetParameter(paraIdIn) as IParameter2;
                            this.ApplyMapping(newInParam, oldIoMapping);
                        }
                    }
                }

                //b. CHANNEL修改名称
                oldInParam = pps.GetParameter(paraIdIn) as IParameter2;
                // The parameter is fetched again because the branches above may have removed and
                // re-added it. The earlier reference could then point to the removed object, whose
                // name check would be meaningless.
                if (oldInParam.VisibleName != newItem.ChannelName)
                {
                    this.UpdateIOMappingChannelName(pps, newItem, paraIdIn);
                }
            }

            ////////WRITE/////////////////////
            ///3.写方向的参数处理：依上面的逻辑处理
            if (oldWriteAccess && !newWriteAccess)
            {
                // Write direction follows the same four outcomes as read direction, using the
                // output ID, WriteLength and AddOutputParameter.
                pps.RemoveParameter(paraIdOut);
            }
            else if (newWriteAccess)
            {
                IParameter2 oldOutParam = pps.GetParameter(paraIdOut) as IParameter2;

                if (!oldWriteAccess || oldOutParam == null)
                {
                    // This creates the output parameter when write access is new for this channel,
                    // or when none is stored although the old code allowed writing.
                    AddOutputParameter(pps, newItem, deviceType);
                }
                else
                {
                    if (dataTypeAccessOld != dataTypeAccessNew)
                    {
                        pps.RemoveParameter(paraIdOut);
                        AddOutputParameter(pps, newItem, deviceType);
                    }
                    else
                    {
                        ////mod write length
                        if (oldItem.WriteLength != newItem.WriteLength)
                        {
                            // The mapping is read from the old output parameter before it is
                            // removed, with the width picked from the new bit/word group. It is
                            // then reapplied to the parameter recreated under the same ID.
                            RegisterIOMapping oldIoMapping = this.GetRegisterMapping(oldOutParam, dataTypeAccessNew ? ChannelServiceBase.BYTE_LENGTH : ChannelServiceBase.WORD_LENGTH);

                            pps.RemoveParameter(paraIdOut);
                            AddOutputParameter(pps, newItem, deviceType);

                            //映射新创建的变量
                            IParameter2 newOutParam = pps.GetParameter(paraIdOut) as IParameter2;
                            this.ApplyMapping(newOutParam, oldIoMapping);
                        }
                    }
                }

                ////CHANNEL修改名称
                oldOutParam = pps.GetParameter(paraIdOut) as IParameter2;
                // The reference is refreshed for the same reason as on the input side, so the
                // rename compares against the parameter that now holds paraIdOut.
                if (oldOutParam.VisibleName != newItem.ChannelName)
                {
                    this.UpdateIOMappingChannelName(pps, newItem, paraIdOut);
                }
            }
        }

        /// <summary>
        /// 更新Config参数
        /// </summary>
        /// <param name="parameterSet">参数集</param>
        /// <param name="parameter">参数</param>
        /// <param name="item">项对象</param>
        protected virtual void UpdateConfigParameter(IParameterSet2 parameterSet, IParameter parameter, IModbusChannelModel item)
        {
            // Values are stored as strings. A bool becomes "True" or "False", and enums are cast
            // to int first, so a function code of 3 is stored as "3" and LoadSlaveChannels can
            // parse it back.
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ENABLE].Value = item.IsChannelEnabled.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE].Value = ((int)item.AccessType).ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_TRIGGER].Value = ((int)item.TriggerType).ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_CYCLETIME].Value = item.CycleTime.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_RESERVED].Value = ChannelConstants.DEFAULT_RESERVED.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_OFFSET].Value = item.ReadOffset.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_LENGTH].Value = item.ReadLength.ToString();
            // Only these two modes write the sub-element. KeepLastValue becomes "True" and SetZero
            // becomes "False". Any other ErrorHandling value leaves the previously stored text
            // untouched.
            switch (item.ErrorHandling)
            {
                case ErrorHandling.KeepLastValue:
                    parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ERROR_HANDLING].Value = "True";
                    break;
                case ErrorHandling.SetZero:
                    parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ERROR_HANDLING].Value = "False";
                    break;
            }
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_OFFSET].Value = item.WriteOffset.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH].Value = item.WriteLength.ToString();
            parameter.UserComment = item.Comment;

            // A new string-table reference is created only when the visible name actually differs,
            // so unchanged names add no entries.
            if (parameter.VisibleName != item.ChannelName)
            {
                IStringRef nameRef = parameterSet.StringTable.CreateStringRef(ChannelConstants.DEFAULT_DIAG_KEYCOMPONENT, ChannelConstants.DEFAULT_DIAG_KEY, item.ChannelName);
                (parameter as IParameter3).SetName(nameRef);
            }
        }

        /// <summary>
        /// 根据传入项对象创建Config参数
        /// </summary>
        /// <param name="parameterset">参数集</param>
        /// <param name="item">配置项</param>
        /// <returns></returns>
        protected virtual IParameter5 CreateConfigParameter(IParameterSet2 parameterset, IModbusChannelItem item)
        {
            // The channel name becomes the parameter's visible name. The description comes from a
            // fixed constant and is the same for every config parameter.
            IStringTable strTbl = parameterset.StringTable;
            IStringRef nameRef = strTbl.CreateStringRef(ChannelConstants.DEFAULT_DIAG_KEYCOMPONENT, ChannelConstants.DEFAULT_DIAG_KEY, item.ChannelName);
            IStringRef descriptionRef = strTbl.CreateStringRef(ChannelConstants.DEFAULT_DIAG_KEYCOMPONENT, ChannelConstants.DEFAULT_DIAG_KEY, ChannelConstants.PARAM_NAME_CHANNEL_CONFIG);
            // The config parameter is added with no IO channel direction and a packed type. Reads
            // and writes go through its named sub-elements, which are filled below in the same
            // format that UpdateConfigParameter uses.
            IParameter5 parameter = parameterset.AddParameter(item.ParamID, nameRef, descriptionRef, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, ChannelConstants.PARAM_TYPE_LOCAL_AS_CHANNEL_PACKED, null) as IParameter5;

            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ENABLE].Value = item.IsChannelEnabled.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE].Value = ((int)item.AccessType).ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_TRIGGER].Value = ((int)item.TriggerType).ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_CYCLETIME].Value = item.CycleTime.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_RESERVED].Value = ChannelConstants.DEFAULT_RESERVED.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_OFFSET].Value = item.ReadOffset.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_LENGTH].Value = item.ReadLength.ToString();
            // As in UpdateConfigParameter, an ErrorHandling value other than the two listed leaves
            // this sub-element at whatever value the parameter type starts with.
            switch (item.ErrorHandling)
            {
                case ErrorHandling.KeepLastValue:
                    parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ERROR_HANDLING].Value = "True";
                    break;
                case ErrorHandling.SetZero:
                    parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ERROR_HANDLING].Value = "False";
                    break;
            }
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_OFFSET].Value = item.WriteOffset.ToString();
            parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH].Value = item.WriteLength.ToString();
            parameter.UserComment = item.Comment;
            return parameter;
        }

        /// <summary>
        /// 创建配置项中的读写IoMapping变量
        /// </summary>
        /// <param name="parameterSet">参数集</param>
        /// <param name="item">配置项</param>
        /// <param name="deviceType">远端设备模块类型</param>
        protected virtual void AddIOParameters(IParameterSet2 parameterSet, IModbusChannelModel item, IDeviceType deviceType)
        {
            // Any null argument skips all creation, including the trigger parameter.
            if (parameterSet == null || item == null || deviceType == null)
            {
                return;
            }

            //创建触发参数
            this.UpdateTriggerParameters(parameterSet, item);

            //根据通道类型创建参数
            if (FCAccess.Instance.CheckReadAccess(item.AccessType))
            {
                AddInputParameter(parameterSet, item, deviceType);
            }
            if (FCAccess.Instance.CheckWriteAccess(item.AccessType))
            {
                AddOutputParameter(parameterSet, item, deviceType);
            }
        }

        /// <summary>
        /// 添加指定Slave设备的输入IoMapping参数
        /// </summary>
        /// <param name="parameterSet">参数集</param>
        /// <param name="item">配置项</param>
        /// <param name="deviceType">设备类型</param>
        protected virtual void AddInputParameter(IParameterSet2 parameterSet, IModbusChannelModel item, IDeviceType deviceType)
        {
            if (parameterSet == null || item == null || deviceType == null)
            {
                return;
            }

            // The input parameter's ID is derived from the config ID, and it takes the read
            // register type and read length. A write-only function code never reaches this method
            // through AddIOParameters.
            uint paramId = GetInputParamID(item.ParamID);
            IOMappingParam param = new IOMappingParam()
            {
                ParamId = paramId,
                ChannelName = item.ChannelName,
                RemoteDeviceType = deviceType.DevType,
                AccessType = item.AccessType,
                RegisterType = item.ReadRegisterType,
                Length = item.ReadLength,
            };

            // The description is added only when AddIOMappingParameter returns a parameter. A null
            // result ends the method without further changes.
            IParameter2 iParam = AddIOMappingParameter(parameterSet, param, ChannelType.Input);
            if (iParam == null)
            {
                return;
            }
            AddIOMappingParamDesc(iParam, param, parameterSet.StringTable);
        }

        /// <summary>
        /// 添加指定Slave设备的输出IoMapping参数
        /// </summary>
        /// <param name="parameterSet">参数集</param>
        /// <param name="item">配置项</param>
        /// <param name="deviceType">设备类型</param>
        protected virtual void AddOutputParameter(IParameterSet2 parameterSet, IModbusChannelModel item, IDeviceType deviceType)
        {
            if (parameterSet == null || item == null || deviceType == null)
            {
                return;
            }
            // This mirrors AddInputParameter with the output ID, write register type, write length
            // and ChannelType.Output.
            uint outPutparamId = GetOutputParamID(item.ParamID);

            IOMappingParam param = new IOMappingParam()
            {
                ParamId = outPutparamId,
                ChannelName = item.ChannelName,
                RemoteDeviceType = deviceType.DevType,
                AccessType = item.AccessType,
                RegisterType = item.WriteRegisterType,
                Length = item.WriteLength,
            };

            IParameter2 iParam = AddIOMappingParameter(parameterSet, param, ChannelType.Output);
            if (iParam == null)
            {
                return;
            }
            AddIOMappingParamDesc(iParam, param, parameterSet.StringTable);
        }

        /// <summary>
        /// 读取设备连接器中的配置
        /// </summary>
        /// <param name="conn">设备连接器</param>
        /// <returns>配置项集合</returns>
        public virtual IList<IModbusChannelItem> LoadSlaveChannels(IConnector conn)
        {
            // A null connector returns this empty list rather than null, so callers can always
            // enumerate the result.
            IList<IModbusChannelItem> items = new List<IModbusChannelItem>();
            if (conn == null)
            {
                return items;
            }

            try
            {
                IParameterSet2 ipps = (IParameterSet2)conn.HostParameterSet;
                IList<IModbusChannelItem> itemList = new List<IModbusChannelItem>();
                // Config IDs are scanned in a half-open range. With start ID S and
                // MaxChannelNumber 4, IDs S, S+1, S+2 and S+3 are checked. Missing IDs are
                // skipped, so gaps left by removed channels are allowed.
                uint endParamId = PARAM_ITEM_START_ID + this.MaxChannelNumber;
                for (uint paramId = PARAM_ITEM_START_ID; paramId < endParamId; paramId++)
                {
                    //若配置参数存在
                    if (ipps.Contains(paramId))
                    {
                        //取得配置参数
                        IParameter parameter = ipps.GetParameter(paramId);

                        //加载配置数据
                        ModbusChannelItem item = this.LoadSingleChannelConfigData(parameter, itemList, paramId);
                        itemList.Add(item);
                    }
                }
                // The result is assigned only after the whole scan succeeds. If any parse throws,
                // the error message goes to the message service and the empty list is returned,
                // not a partial one.
                items = itemList;
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
            return items;
        }

        /// <summary>
        /// 加载单个Channel配置数据
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="channelItems"></param>
        /// <param name="paramId"></param>
        /// <returns></returns>
        protected ModbusChannelItem LoadSingleChannelConfigData(IParameter parameter, IList<IModbusChannelItem> channelItems, uint paramId)
        {
            ModbusChannelItem newItem = new ModbusChannelItem();
            // LineId is the number of items loaded before this one. The first channel found gets
            // 0, the second 1, and so on, whatever their parameter IDs are.
            newItem.LineId = channelItems.Count;
            newItem.ParamID = paramId;
            if (!string.IsNullOrEmpty(parameter.VisibleName))
            {
                newItem.ChannelName = parameter.VisibleName;
            }

            if (!string.IsNullOrEmpty(parameter.UserComment))
            {
                newItem.Comment = parameter.UserComment;
            }

            // Every field is read only when its sub-element exists and is non-empty. Otherwise the
            // item keeps its constructor default. Convert.ToBoolean accepts only "True" or "False"
            // in any case, and anything else throws.
            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_ENABLE) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ENABLE].Value))
            {
                newItem.IsChannelEnabled = Convert.ToBoolean(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ENABLE].Value);
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_CYCLETIME) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_CYCLETIME].Value))
            {
                // Cycle time, function code and both lengths go through
                // Utility.ConvertFromIECValue before numeric conversion. The trigger value is
                // converted directly from its stored text.
                newItem.CycleTime = Convert.ToInt32(Utility.ConvertFromIECValue(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_CYCLETIME].Value));
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE].Value))
            {
                ushort funCode = Convert.ToUInt16(Utility.ConvertFromIECValue(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_FUNCTIONCODE].Value));
                // The stored number is cast straight to the enum without a range check, so a code
                // missing from FCAccessType is carried as a raw value.
                newItem.AccessType = (FCAccessType)funCode;
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_TRIGGER) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_TRIGGER].Value))
            {
                ushort trigger = Convert.ToUInt16(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_TRIGGER].Value);
                newItem.TriggerType = (TriggerType)trigger;
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_READ_OFFSET) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_OFFSET].Value))
            {
                uint readOffset = 0;
                // Offsets use TryParseUint, so unparsable text leaves the default offset instead
                // of throwing, unlike the Convert calls used for the other fields.
                if (Common.Utilities.Instance.TryParseUint(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_OFFSET].Value, out readOffset))
                {
                    newItem.ReadOffset = readOffset;
                }
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_READ_LENGTH) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_LENGTH].Value))
            {
                // The second argument gives base 10, so the text after IEC conversion must be a
                // decimal number within the ushort range.
                newItem.ReadLength = Convert.ToUInt16(Utility.ConvertFromIECValue(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_READ_LENGTH].Value), 10);
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_ERROR_HANDLING) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ERROR_HANDLING].Value))
            {
                // Only text equal to BOOL_VALUE_TRUE, ignoring case, maps to KeepLastValue. Any
                // other non-empty value maps to SetZero, matching the "True"/"False" pair written
                // when saving.
                if (parameter.SubElements[ChannelConstants.SUBPARAM_NAME_ERROR_HANDLING].Value.Equals(ChannelConstants.BOOL_VALUE_TRUE, StringComparison.OrdinalIgnoreCase))
                {
                    newItem.ErrorHandling = ErrorHandling.KeepLastValue;
                }
                else
                {
                    newItem.ErrorHandling = ErrorHandling.SetZero;
                }
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_WRITE_OFFSET) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_OFFSET].Value))
            {
                uint writeOffset = 0;
                if (Common.Utilities.Instance.TryParseUint(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_OFFSET].Value, out writeOffset))
                {
                    newItem.WriteOffset = writeOffset;
                }
            }

            if (parameter.SubElements.Contains(ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH) && !string.IsNullOrEmpty(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH].Value))
            {
                newItem.WriteLength = Convert.ToUInt16(Utility.ConvertFromIECValue(parameter.SubElements[ChannelConstants.SUBPARAM_NAME_WRITE_LENGTH].Value), 10);
            }
            return newItem;
        }

        /// <summary>
        /// 检查指定的复制的items是否可以复制到目标设备上
        /// </summary>
        /// <param name="copyItems">需要复制的项</param>
        /// <param name="deviceType">目标Modbus设备类型</param>
        public bool IsLegalChannel(List<IModbusChannelItem> copyItems, IDeviceType deviceType)
        {
            // The flag only ever changes from true to false, and the loop checks every item
            // without stopping early. An empty copyItems list returns true.
            bool legal = true;
            // The function codes the target device supports come from the repository. An item with
            // any other code fails, although its read and write checks still run.
            IList<FCAccessType> types = RemoteDevRepository.GetFCAccessTypes(deviceType.DevType);
            foreach (IModbusChannelItem item in copyItems)
            {
                if (!types.Contains(item.AccessType))
                {
                    legal = false;
                }

                //判断读数据是否合法
                if (FCAccess.Instance.CheckReadAccess(item.AccessType))
                {
                    uint uiAddress = 0;
                    RegisterType registerType;
                    // The read offset must convert to a register type and address on the target
                    // device. Only then are length and address range checked, since both need the
                    // register type.
                    if (!RemoteDevRepository.ConvertOffsetToRegister(deviceType.DevType, item.AccessType, item.ReadOffset, out registerType, out uiAddress))
                    {
                        legal = false;
                    }
                    else
                    {
                        //判断数据长度是否正确
                        int minLength, maxLength;
                        RemoteDevRepository.GetLengthLimitation(deviceType.DevType, item.AccessType, out minLength, out maxLength);
                        // The length must lie within the device's inclusive limits for this
                        // function code. A length equal to minLength or maxLength passes.
                        if (item.ReadLength < minLength || item.ReadLength > maxLength)
                        {
                            legal = false;
                        }
                        else
                        {
                            //判断线圈起始地址+长度是否超限
                            uint iDeviceMaxAdress = 0;
                            iDeviceMaxAdress = RemoteDevRepository.GetDeviceMaxAddress(deviceType.DevType, registerType);
                            // The last address used is start plus length minus one, and it must
                            // stay below the device maximum. With address 10 and length 5 the last
                            // address is 14, so a maximum of 14 fails and 15 passes. A maximum of
                            // 0 skips this check.
                            if (iDeviceMaxAdress != 0 && (uiAddress + item.ReadLength - 1) >= iDeviceMaxAdress)
                            {
                                legal = false;
                            }
                        }
                    }
                }

                //判断写数据是否合法
                if (FCAccess.Instance.CheckWriteAccess(item.AccessType))
                {
                    uint uiAddress = 0;
                    RegisterType registerType;
                    // The write side repeats the read checks using WriteOffset and WriteLength. A
                    // function code with both directions must pass both.
                    if (!RemoteDevRepository.ConvertOffsetToRegister(deviceType.DevType, item.AccessType, item.WriteOffset, out registerType, out uiAddress))
                    {
                        legal = false;
                    }
                    else
                    {
                        //判断数据长度是否正确
                        int minLength, maxLength;
                        RemoteDevRepository.GetLengthLimitation(deviceType.DevType, item.AccessType, out minLength, out maxLength);
                        if (item.WriteLength < minLength || item.WriteLength > maxLength)
                        {
                            legal = false;
                        }
                        else
                        {
                            //判断线圈起始地址+长度是否超限
                            uint iDeviceMaxAdress = 0;
                            iDeviceMaxAdress = RemoteDevRepository.GetDeviceMaxAddress(deviceType.DevType, registerType);
                            // As for reads, with address 10, length 5 and a device maximum of 14,
                            // the last written address 14 fails the check. A maximum of 0 means no
                            // limit.
                            if (iDeviceMaxAdress != 0 && (uiAddress + item.WriteLength - 1) >= iDeviceMaxAdress)
                            {
                                legal = false;
                            }
                        }
                    }
                }
            }
            return legal;
        }

        #region 辅助方法

        /// <summary>
        /// 更新IoMapping参数中所有变量的所属Channel名称
        /// </summary>
        /// <param name="parameterSet">参数集</param>
        /// <param name="paraID">Parameter ID</param>
        /// <param name="newItem">项对象</param>
        protected void UpdateIOMappingChannelName(IParameterSet2 parameterSet, IModbusChannelModel newItem, long paraId)
        {
            // One string-table reference is created and shared by the parameter and every
            // sub-element that gets renamed. Sub-elements that already carry the new name are left
            // unchanged.
            IParameter2 param = parameterSet.GetParameter(paraId) as IParameter2;

            IStringRef descriptionRef = parameterSet.StringTable.CreateStringRef(ChannelConstants.DEFAULT_DIAG_KEYCOMPONENT, ChannelConstants.DEFAULT_DIAG_KEY, newItem.ChannelName);
            foreach (IDataElement element in param.SubElements)
            {
                if (element.VisibleName != newItem.ChannelName)
                {
                    (element as IDataElement4).SetName(descriptionRef);
                }
            }
            (param as IParameter3).SetName(descriptionRef);
        }

        /// <summary>
        /// 新增、修改或删除 Description = trigger 的参数
        /// 该参数命名遵循触发方式的值入下规则：Trigger = ParamID + TriggerType(枚举从0开始)
        /// </summary>
        /// <param name="parameterSet">参数集</param>
        /// <param name="item">Channel行数据</param>
        protected void UpdateTriggerParameters(IParameterSet2 parameterSet, IModbusChannelModel item)
        {
            // The trigger parameter is kept only for RISING_EDGE. Every other trigger type removes
            // it, so a channel switched away from rising edge loses its trigger variable and its
            // mapping.
            long triggerParamId = GetTriggerParamId(item.ParamID);
            IStringTable is3 = parameterSet.StringTable;
            IStringRef strRef = is3.CreateStringRef(ChannelConstants.DEFAULT_DIAG_KEYCOMPONENT, ChannelConstants.DEFAULT_DIAG_KEY, item.ChannelName);
            string baseType = string.Format("std:BIT");
            string triggerDescription = string.Format("Trigger variable");
            IStringRef triggerDescriptionRef = is3.CreateStringRef(ChannelConstants.DEFAULT_DIAG_KEYCOMPONENT, ChannelConstants.DEFAULT_DIAG_KEY, triggerDescription);

            if (item.TriggerType.Equals(TriggerType.RISING_EDGE))
            {
                // A missing trigger parameter is created as a one-bit output named after the
                // channel.
                if (!parameterSet.Contains(triggerParamId))
                {
                    parameterSet.AddParameter(triggerParamId, strRef, triggerDescriptionRef, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Output, baseType, null);
                }
                else
                {
                    ////若原有参数类型为BOOL，则以新类型重建参数并将IoMapping转移至新建变量中
                    IParameter5 oldParam = parameterSet.GetParameter(triggerParamId) as IParameter5;
                    // An existing trigger parameter with base type "BOOL" is replaced by a std:BIT
                    // parameter under the same ID. Only the first variable mapping of the old
                    // parameter is copied onto the new one, and any further mappings are not
                    // carried over.
                    if (oldParam.BaseType == "BOOL")
                    {
                        ////需要删除原有参数，然后重新创建之，以保证最终IoMapping的映射顺序不会被变更
                        parameterSet.RemoveParameter(triggerParamId);
                        IParameter newParam = parameterSet.AddParameter(triggerParamId, strRef, triggerDescriptionRef, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Output, baseType, null);

                        if (oldParam.IoMapping.VariableMappings.Count > 0)
                        {
                            IVariableMapping mapping = oldParam.IoMapping.VariableMappings[0];
                            newParam.IoMapping.VariableMappings.AddMapping(mapping.Variable, mapping.CreateVariable);
                        }
                    }
                    else if (oldParam.Description != triggerDescription)
                    {
                        (oldParam as IParameter3).SetDescription(strRef);
                    }
                }
            }
            else
            {
                ////此触发类型下不需要创建触发参数
                if (parameterSet.Contains(triggerParamId))
                {
                    // Removal is guarded by Contains because a channel that never used rising edge
                    // has no trigger parameter.
                    parameterSet.RemoveParameter(triggerParamId);
                }
            }
        }

        #endregion

        /// <summary>
        /// 配置参数的ID起始值
        /// </summary>
        protected override uint PARAM_ITEM_START_ID
        {
            // This is the first config parameter ID. LoadSlaveChannels scans from here, and the
            // base class uses it through this override.
            get { return ChannelConstants.PARAM_ID_FIRST_ITEM_ID; }
        }

        /// <summary>
        /// IOMapping输出参数的ID起始值
        /// </summary>
        protected override uint PARAM_ID_IO_MAPPING_START_ID
        {
            // This overrides the base-class origin for IO-mapping parameter IDs with the channel
            // constant, so input and output IDs are derived from this value.
            get { return ChannelConstants.PARAM_ID_IO_MAPPING_FIRST_ID; }
        }
    }
}
