/*
 * Checks the Modbus channel and init-channel settings of a COM or TCP master/slave device after
 * compile, adding one error message to the validation result for each rule a channel breaks.
 * GetMatch decides the device kind and stores that kind's channel limits in two fields, which
 * ValidateAfterCompile later hands to the channel services, so GetMatch has to run on the same
 * instance first. ValidateAfterCompile finds the device's matching connector, reads the selected
 * remote device type from one of its parameters, and runs IsValidChannel and then
 * IsValidChannelInit. Both checks ask a remote-device repository for allowed access types, offset
 * conversion, length limits and address ceilings.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.ComMasterSlave;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave;
using DeviceType = PelreLin.FenlaRex.ModbusEditor.Channel.DeviceType;

namespace PelreLin.FenlaRex.ModbusEditor.Common.Service
{
    /// <summary>
    /// Compile validator for COM and TCP master/slave Modbus devices, checking every configured
    /// channel and init channel against what the selected remote device type allows.
    /// </summary>
    [TypeGuid("{5C461943-D0DB-4BF0-932B-8ACDB9608D2B}")]
    public class ChannelValidator : ICompileValidator
    {
        /// <summary>
        /// Channel limit passed to the channel service's Init; set only when GetMatch matches a
        /// device, otherwise it keeps its previous value (0 on a fresh instance).
        /// </summary>
        private uint _maxChannel;
        /// <summary>
        /// Init-channel limit passed to the init channel service; set together with _maxChannel by
        /// GetMatch.
        /// </summary>
        private uint _maxChannelInit;
        /// <summary>
        /// COM slave is tested before TCP slave and the first match wins, storing that kind's
        /// limits. Unknown leaves both limit fields untouched.
        /// </summary>
        public MatchCode GetMatch(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id)
        {
            if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_COM_SLAVE))
            {
                _maxChannel = ComMasterSlaveConstants.MAX_CHANNELS;
                _maxChannelInit = ComMasterSlaveConstants.MAX_CHANNELS_INIT;
                return MatchCode.Device;
            }
            else if (EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_TCP_SLAVE))
            {
                _maxChannel = TCPMasterSlaveConstants.MAX_CHANNELS;
                _maxChannelInit = TCPMasterSlaveConstants.MAX_CHANNELS_INIT;
                return MatchCode.Device;
            }
            else
            {
                return MatchCode.Unknown;
            }
        }

        /// <summary>
        /// Returns true when no matching connector exists or when the stored device type has no
        /// enumeration entry. It returns false only when a channel or init-channel check fails, and
        /// the reasons are added to result.
        /// </summary>
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool isOk = true;
            long paramId = 0;
            IConnector connector = null;

            // Takes the first connector whose id belongs to the device's kind and remembers which
            // parameter holds the remote device type for that kind.
            foreach (IConnector con in deviceObj.Connectors)
            {
                if (EditorConfigData.Instance.IsMatchedDevice(deviceObj, CommonConstants.MODBUS_COM_SLAVE)
                   && con.ConnectorId == ComMasterSlaveConstants.COM_MASTER_SLAVE_CONNECTOR_ID)
                {
                    connector = con;
                    paramId = ComMasterSlaveConstants.PARAM_ID_DEVICE_TYPE;
                    break;
                }
                else if (EditorConfigData.Instance.IsMatchedDevice(deviceObj, CommonConstants.MODBUS_TCP_SLAVE)
                   && con.ConnectorId == TCPMasterSlaveConstants.TCP_MASTER_SLAVE_CONNECTOR_ID)
                {
                    connector = con;
                    paramId = TCPMasterSlaveConstants.PARAM_ID_DEVICE_TYPE;
                    break;
                }
            }

            // A device without the expected connector has no channels to check, so it passes.
            if (connector == null)
            {
                return true;
            }

            var remoteDevRepository = APEnvironment.TryCreateRemoteDeviceRepo(TypeGuidConstants.GUID_MODBUS_CHANNEL_REMOTE_DEVICE_REPO_GUID);
            // The repository must be initialised with the connector before any of the lookups made
            // in the two check methods.
            remoteDevRepository.Init(connector, ChannelConstants.SUPPORT_REMOTE_DEVICE_PARAMETER_IDS);
            // The parameter's stored value is the numeric device type; int.Parse throws if it is
            // not an integer string.
            var devType = int.Parse(Utility.GetConnectorParamValue(connector, paramId));
            var devDataElement = Utility.GetParamEnumDataElement(connector, paramId);
            // Keeps the enumeration entries whose value parses to the stored number. For example,
            // a stored "3" selects the entry whose enumeration value is "3"; only the first such
            // entry is used below.
            var query = Utility.GetParameterEnumArray(connector, paramId).Where(x => int.Parse(devDataElement.GetValueForEnumeration(x)) == devType);
            // If no entry matches, both channel checks are skipped and the method still returns
            // true.
            if (query.Any())
            {
                var seletedRemoteDev = query.First();

                // The || short-circuits: when IsValidChannel fails, IsValidChannelInit does not
                // run, so init-channel errors appear only once the normal channels pass.
                if (!IsValidChannel(remoteDevRepository, connector, deviceObj,
                    seletedRemoteDev, devType, result)
                  || !IsValidChannelInit(remoteDevRepository, connector, deviceObj,
                    seletedRemoteDev, devType, result))
                {
                    isOk = false;
                }
            }

            return isOk;
        }

        /// <summary>
        /// Walks every loaded channel and reports all problems rather than stopping at the first. A
        /// channel whose access type is allowed gets its read side and its write side checked
        /// independently, so one channel can add several errors.
        /// </summary>
        private bool IsValidChannel(IRemoteDevRepository remoteDevRepository, IConnector connector, IDeviceObject deviceObject,
                                    IEnumerationValue selectRemoteDevType, int enumVal, IValidationResult result)
        {
            var isValid = true;
            // Only DevType, the visible name of the selected entry, is used for the repository
            // lookups below.
            var deviceType = new DeviceType()
            {
                DevType = selectRemoteDevType.VisibleName,
                DDFValue = enumVal
            };

            // Access types the selected remote device type supports for normal channels.
            var accessTypes = remoteDevRepository.GetFCAccessTypes(deviceType.DevType);

            var slaveChannelService = APEnvironment.TryCreateModbusChannelService(TypeGuidConstants.GUID_MODBUS_CHANNEL_SERVICE_GUID);
            // The service needs the channel limit before it loads channels from the connector.
            slaveChannelService.Init(_maxChannel);
            foreach (var channelItem in slaveChannelService.LoadSlaveChannels(connector))
            {
                // An unsupported access type gives a single error naming the channel, device type
                // and access type text, and its offsets and lengths are then not checked.
                if (!accessTypes.Contains(channelItem.AccessType))
                {
                    var accessTypeText = FCAccess.Instance.GetAccessTypeText(channelItem.AccessType,false);
                    var err = string.Format(Resources.ERROR_MSG_CHANNEL_INVALID_ACCESS_TYPE,
                                                    channelItem.ChannelName,
                                                    deviceType.DevType,
                                                    accessTypeText);
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                    isValid = false;
                }
                else
                {
                    // Read side: the offset must convert to a register, the length must be within
                    // limits, and the last read address must lie below the device ceiling. A
                    // failed step skips the later read steps.
                    if (FCAccess.Instance.CheckReadAccess(channelItem.AccessType))
                    {
                        uint convertOffset = 0;
                        RegisterType regsterType;
                        // Maps the channel's read offset to a register type and a device offset.
                        // Failure reports an invalid read offset.
                        if (!remoteDevRepository.ConvertOffsetToRegister(deviceType.DevType, channelItem.AccessType, channelItem.ReadOffset, out regsterType, out convertOffset))
                        {
                            var err = string.Format(Resources.ERROR_MSG_CHANNEL_READOFFSET_INVALID, channelItem.ChannelName);
                            APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                            isValid = false;
                        }
                        else
                        {
                            int minLength;
                            int maxLength;
                            // Length limits depend on both the device type and the access type.
                            remoteDevRepository.GetLengthLimitation(deviceType.DevType, channelItem.AccessType, out minLength, out maxLength);
                            if (channelItem.ReadLength < minLength || channelItem.ReadLength > maxLength)
                            {
                                var err = string.Format(Resources.ERROR_MSG_CHANNEL_READ_LENGTH_INVALID,
                                                        channelItem.ChannelName,
                                                        channelItem.ReadLength);
                                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                                isValid = false;
                            }
                            else
                            {
                                uint deviceMaxAddress = 0;
                                deviceMaxAddress = remoteDevRepository.GetDeviceMaxAddress(deviceType.DevType, regsterType);
                                // A ceiling of 0 means the repository gives no maximum, so the end
                                // address is not checked.
                                if (deviceMaxAddress != 0)
                                {
                                    // The last address used is convertOffset + ReadLength - 1, and
                                    // it must be below the ceiling. Example: offset 95, length 5,
                                    // ceiling 100 gives 99 and passes; length 6 gives 100 and
                                    // fails.
                                    if (((convertOffset + channelItem.ReadLength - 1) >= deviceMaxAddress))
                                    {
                                        // Overrunning the ceiling is reported with the same
                                        // invalid-read-offset message as a failed conversion.
                                        var err = string.Format(Resources.ERROR_MSG_CHANNEL_READOFFSET_INVALID, channelItem.ChannelName);
                                        APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                                        isValid = false;
                                    }
                                }
                            }
                        }
                    }

                    // Write side, checked even when the read side failed, with the same three
                    // steps applied to WriteOffset and WriteLength.
                    if (FCAccess.Instance.CheckWriteAccess(channelItem.AccessType))
                    {
                        uint convertOffset = 0;
                        RegisterType regsterType;
                        if (!remoteDevRepository.ConvertOffsetToRegister(deviceType.DevType, channelItem.AccessType, channelItem.WriteOffset, out regsterType, out convertOffset))
                        {
                            var err = string.Format(Resources.ERROR_MSG_CHANNEL_WRITEOFFSET_INVALID, channelItem.ChannelName);
                            APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                            isValid = false;
                        }
                        else
                        {
                            int minLength;
                            int maxLength;
                            remoteDevRepository.GetLengthLimitation(deviceType.DevType, channelItem.AccessType, out minLength, out maxLength);
                            if (channelItem.WriteLength < minLength || channelItem.WriteLength > maxLength)
                            {
                                var err = string.Format(Resources.ERROR_MSG_CHANNEL_WRITE_LENGTH_INVALID,
                                                        channelItem.ChannelName,
                                                        channelItem.WriteLength);
                                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                                isValid = false;
                            }
                            else
                            {
                                uint deviceMaxAddress = 0;
                                deviceMaxAddress = remoteDevRepository.GetDeviceMaxAddress(deviceType.DevType, regsterType);
                                if (deviceMaxAddress != 0)
                                {
                                    // Same end-address rule as for reads. Example: offset 10,
                                    // length 1, ceiling 11 gives 10 and passes.
                                    if (((convertOffset + channelItem.WriteLength - 1) >= deviceMaxAddress))
                                    {
                                        var err = string.Format(Resources.ERROR_MSG_CHANNEL_WRITEOFFSET_INVALID, channelItem.ChannelName);
                                        APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                                        isValid = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Same pattern for init channels, using the init access types, the init channel limit and
        /// messages that cite the channel's Line. It also checks the default value. Only the write
        /// side is checked.
        /// </summary>
        private bool IsValidChannelInit(IRemoteDevRepository remoteDevRepository, IConnector connector, IDeviceObject deviceObject,
                                        IEnumerationValue selectRemoteDevType, int enumVal, IValidationResult result)
        {
            var isValid = true;
            var deviceType = new DeviceType()
            {
                DevType = selectRemoteDevType.VisibleName,
                DDFValue = enumVal
            };

            var accessTypes = remoteDevRepository.GetInitFCAccessTypes(deviceType.DevType);

            // Init channels come from a separate service, which is initialised with the
            // init-channel limit before loading.
            var slaveInitChannelItems = APEnvironment.TryChreateModbusInitChannelService(TypeGuidConstants.GUID_MODBUS_INIT_CHANNEL_SERVICE_GUID);
            slaveInitChannelItems.Init(_maxChannelInit);
            foreach (var initChannel in slaveInitChannelItems.LoadSlaveInitChannels(connector))
            {
                // An unsupported init access type gives one error and skips the value and offset
                // checks for that entry.
                if (!accessTypes.Contains(initChannel.AccessType))
                {
                    var accessTypeText = FCAccess.Instance.GetAccessTypeText(initChannel.AccessType,false);
                    var err = string.Format(Resources.ERROR_MSG_CHANNEL_INIT_INVALID_ACCESS_TYPE,
                                                    initChannel.Line,
                                                    deviceType.DevType,
                                                    accessTypeText);
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                    isValid = false;
                }
                else
                {
                    var maxInitValue = 0;
                    // The largest allowed default value depends only on the access type, not on
                    // the device type.
                    maxInitValue = remoteDevRepository.GetInitChannelMaxDefaultValue(initChannel.AccessType);
                    // The default value must lie in 0..maxInitValue inclusive; with a maximum of
                    // 1, the values 0 and 1 pass and -1 or 2 fail. A failure here does not stop
                    // the offset checks below.
                    if ((initChannel.DefaultValue > maxInitValue) || ((initChannel.DefaultValue < 0)))
                    {
                        var err = string.Format(Resources.ERROR_MSG_CHANNEL_INVALID_INIT_VALUE,
                                                        initChannel.Line,
                                                        initChannel.DefaultValue);
                        APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                        isValid = false;
                    }

                    // Init channels are checked only for write access. Length serves as both the
                    // length to limit and the span for the ceiling check.
                    if (FCAccess.Instance.CheckWriteAccess(initChannel.AccessType))
                    {
                        uint convertOffset = 0;
                        RegisterType regsterType;
                        if (!remoteDevRepository.ConvertOffsetToRegister(deviceType.DevType, initChannel.AccessType, initChannel.WriteOffset, out regsterType, out convertOffset))
                        {
                            var err = string.Format(Resources.ERROR_MSG_CHANNEL_INIT_WRITE_OFFSET_INVALID, initChannel.Line);
                            APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                            isValid = false;
                        }
                        else
                        {
                            int minLength;
                            int maxLength;
                            remoteDevRepository.GetLengthLimitation(deviceType.DevType, initChannel.AccessType, out minLength, out maxLength);
                            if (initChannel.Length < minLength || initChannel.Length > maxLength)
                            {
                                var err = string.Format(Resources.ERROR_MSG_CHANNEL_INIT_WRITE_LENGTH_INVALID,
                                                        initChannel.Line,
                                                        initChannel.Length);
                                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                                isValid = false;
                            }
                            else
                            {
                                uint deviceMaxAddress = 0;
                                deviceMaxAddress = remoteDevRepository.GetDeviceMaxAddress(deviceType.DevType, regsterType);
                                if (deviceMaxAddress != 0)
                                {
                                    // The end address convertOffset + Length - 1 must be below the
                                    // ceiling, as for normal channels.
                                    if (((convertOffset + initChannel.Length - 1) >= deviceMaxAddress))
                                    {
                                        var err = string.Format(Resources.ERROR_MSG_CHANNEL_INIT_WRITE_OFFSET_INVALID, initChannel.Line);
                                        APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, err, deviceObject.MetaObject.ObjectGuid);
                                        isValid = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return isValid;
        }
    }
}
