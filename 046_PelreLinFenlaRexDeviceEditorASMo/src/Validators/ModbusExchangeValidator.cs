/*
 * Checks a device's Modbus data exchange channels after compilation and reports each problem as an
 * Error message tied to the device object's guid. ValidateAfterCompile skips devices that are
 * null, not IDeviceObject15, excluded from build or lacking DeviceIdentificationNoSimulation. For
 * the rest, ValidateChannels reads the exchange configuration and loads the slave channels of one
 * connector. It then runs per-channel checks, followed by cross-channel checks: consistent remote
 * device type per station, a shared cycle time, a shared timeout, and input and output I/O mapping
 * size limits. The result is false if any check failed; it is true when validation was skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Validators
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{AD91A9AC-A565-48D6-9D91-6F31B2EF53F0}")]
    class ModbusExchangeValidator : FModbusConfigValueValidator
    {
        /// <summary>
        /// Upper bound applied separately to the input and output mapping lengths; the check uses
        /// strict greater-than, so exactly 100 passes and 101 fails.
        /// </summary>
        private const uint MAX_IO_MAPPING_LENGTH = 100;

        /// <summary>
        /// Every early exit returns true, so a skipped device counts as valid; only
        /// ValidateChannels can make the result false.
        /// </summary>
        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool isSuccess = true;
            if (deviceObj == null || result == null)
            {
                return isSuccess;
            }
            IDeviceObject15 devObj = deviceObj as IDeviceObject15;
            // Build-excluded devices produce no messages at all.
            if (devObj == null || APEnvironment.ObjectHelper.IsExcludedFromBuild(devObj.MetaObject))
            {
                return isSuccess;
            }
            if (devObj.DeviceIdentificationNoSimulation == null)
            {
                return isSuccess;
            }
            
            isSuccess = ValidateChannels(devObj, result);
            return isSuccess;
        }

        /// <summary>
        /// Each skip condition (no parser, exchange disabled, no service, no channels) returns
        /// true. Once channels exist, every check runs without short-circuiting, so all problems
        /// are reported in a single pass.
        /// </summary>
        private bool ValidateChannels(IDeviceObject15 devObj, IValidationResult result)
        {
            bool isSuccess = true;
            // The connector with id 2 is the one whose slave channels are loaded and checked.
            const int connectId = 2;
            ConnectorEditorObjectProvider provider = new ConnectorEditorObjectProvider(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid, null);
            // The `as` cast yields null if InitConfigParser returns another parser type, and that
            // case skips validation.
            FModbusConfigParser configParser = InitConfigParser(provider) as FModbusConfigParser;
            if (configParser == null)
            {
                return isSuccess;
            }
            if (!configParser.DataExchangeEnable)
            {
                return isSuccess;
            }

            var connector = APEnvironment.DeviceObjectHelper.GetConnector(devObj, connectId);
            IModbusExchangeService service = new ModbusExchangeServiceCreator().CreateModbusExchangeService(devObj, connector);
            if (service == null)
            {
                return isSuccess;
            }
            // A null or empty channel list means there is nothing to compare, so the cross-channel
            // checks below never see an empty list.
            var items = service.LoadSlaveChannels(connector);
            if (items == null || !items.Any())
            {
                return isSuccess;
            }
            // One validator instance is shared by all items and bound to the same service that
            // loaded them.
            ExchangeItemValidator validator = new ExchangeItemValidator(devObj, service);

            foreach (var item in items)
            {
                // A failing channel does not stop the loop; the remaining channels are still
                // checked.
                if(!ValidateSingleChannel(item, validator, devObj.MetaObject.ObjectGuid, result))
                {
                    isSuccess = false;
                }
            }
            // The cross-channel checks run even when some channels failed individually.
            if (!ValidateRemoteDevType(items, devObj.MetaObject.ObjectGuid, result))
            {
                isSuccess = false;
            }
            if (!ValidateCycleTime(items, devObj.MetaObject.ObjectGuid, result))
            {
                isSuccess = false;
            }
            if (!ValidateTimeout(items, devObj.MetaObject.ObjectGuid, result))
            {
                isSuccess = false;
            }
            if (!ValidateIOMapping(items, service, devObj.MetaObject.ObjectGuid, result))
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Every message is prefixed with the channel name through
        /// VALIDATOR_ERROR_MSG_CHANNEL_NAME. A bad station id is reported and checking continues. A
        /// failed access type check returns before offset and length are checked, and a failed
        /// offset check returns before length. For example, a bad station id plus a bad offset
        /// yields both messages, while a bad access type yields only the station id and access type
        /// messages.
        /// </summary>
        private bool ValidateSingleChannel(IModbusExchangeItem item, ExchangeItemValidator validator, Guid devObjGuid, IValidationResult result)
        {
            bool isSuccess = true;
            string message;
            IList<string> messages;
            if (!validator.IsValidStationId(item, out message))
            {
                string text = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, item.ChannelName, message);
                ValidationHeler.AddMessage(result, Severity.Error, text, devObjGuid);
                isSuccess = false;
            }
            // The access type, offset and length checks can each return several messages, and each
            // one becomes its own Error entry.
            if (!validator.IsValideAccessType(item, out messages))
            {
                foreach (var msg in messages)
                {
                    string text = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, item.ChannelName, msg);
                    ValidationHeler.AddMessage(result, Severity.Error, text, devObjGuid);
                }
                isSuccess = false;
                return isSuccess;
            }
            if (!validator.IsValidOffset(item, out messages))
            {
                foreach (var msg in messages)
                {
                    string text = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, item.ChannelName, msg);
                    ValidationHeler.AddMessage(result, Severity.Error, text, devObjGuid);
                }
                isSuccess = false;
                return isSuccess;
            }
            if (!validator.IsValidLength(item, out messages))
            {
                foreach (var msg in messages)
                {
                    string text = string.Format(CultureInfo.CurrentUICulture, Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, item.ChannelName, msg);
                    ValidationHeler.AddMessage(result, Severity.Error, text, devObjGuid);
                }
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// RemoteDevType is same
        /// </summary>
        private bool ValidateRemoteDevType(IList<IModbusExchangeItem> items, Guid devObjGuid, IValidationResult result)
        {
            // The first item seen for each station id fixes the reference type for that station.
            // Later items are compared against it without regard to case, and each mismatching
            // item is reported. For example, station 1 with channels "X", "x", "Y" reports only
            // the "Y" channel.
            bool isSuccess = true;
            IDictionary<int, string> stationIdToRemoteDevTypeMapping = new Dictionary<int, string>();
            foreach (var item in items)
            {
                string remoteDevType;
                if (!stationIdToRemoteDevTypeMapping.TryGetValue(item.StationId, out remoteDevType))
                {
                    stationIdToRemoteDevTypeMapping[item.StationId] = item.RemoteDeviceType;
                    continue;
                }
                if (!string.Equals(item.RemoteDeviceType, remoteDevType, StringComparison.InvariantCultureIgnoreCase))
                {
                    isSuccess = false;
                    string text = string.Format(
                        CultureInfo.CurrentUICulture, 
                        Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, 
                        item.ChannelName, 
                        Resource.VALIDATOR_ERROR_MSG_INVALID_REMOTE_DEV_TYPE);
                    ValidationHeler.AddMessage(result, Severity.Error, text, devObjGuid);
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// The reference is taken from the first item, and leading items with zero keep replacing
        /// it until a non-zero value appears. Items are compared with the reference, not with the
        /// previous item. For example, 0, 10, 20, 20, 0 sets 10 as the reference and reports both
        /// 20 channels and the final 0.
        /// </summary>
        private bool ValidateCycleTime(IList<IModbusExchangeItem> items, Guid devObjGuid, IValidationResult result)
        {
            bool isSuccess = true;
            uint cycleTime = 0;
            foreach (var item in items)
            {
                if (cycleTime == 0)
                {
                    cycleTime = item.CycleTime;
                    continue;
                }
                if (cycleTime != item.CycleTime)
                {
                    isSuccess = false;
                    // The inner message carries the offending item's own cycle time; the outer
                    // format adds the channel name.
                    string itemMsg = string.Format(
                        CultureInfo.CurrentUICulture, 
                        Resource.VALIDATOR_ERROR_MSG_INVALID_CYCLE_TIME, 
                        item.CycleTime.ToString(CultureInfo.CurrentUICulture));
                    string text = string.Format(
                        CultureInfo.CurrentUICulture,
                        Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME,
                        item.ChannelName,
                        itemMsg);
                    ValidationHeler.AddMessage(result, Severity.Error, text, devObjGuid);
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// Uses the same reference-and-compare logic as ValidateCycleTime. For example, 5, 5, 8
        /// reports only the 8 channel, and a zero timeout after a non-zero reference is also
        /// reported.
        /// </summary>
        private bool ValidateTimeout(IList<IModbusExchangeItem> items, Guid devObjGuid, IValidationResult result)
        {
            bool isSuccess = true;
            uint timeout = 0;
            foreach (var item in items)
            {
                if (timeout == 0)
                {
                    timeout = item.Timeout;
                    continue;
                }
                if (timeout != item.Timeout)
                {
                    isSuccess = false;
                    string itemMsg = string.Format(
                        CultureInfo.CurrentUICulture,
                        Resource.VALIDATOR_ERROR_MSG_INVALID_TIME_OUT,
                        item.Timeout.ToString(CultureInfo.CurrentUICulture));
                    string text = string.Format(
                        CultureInfo.CurrentUICulture,
                        Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME,
                        item.ChannelName,
                        itemMsg);
                    
                    ValidationHeler.AddMessage(result, Severity.Error, text, devObjGuid);
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 判斷是否 exceed 100 bytes 
        /// </summary>
        private bool ValidateIOMapping(IList<IModbusExchangeItem> items, IModbusExchangeService service, Guid devObjGuid, IValidationResult result)
        {
            // The service computes the input and output lengths over all items. Each direction is
            // checked on its own, so both messages can appear. These messages are not tied to a
            // channel name.
            bool isSuccess = true;
            if (service.GetInputIOMappingLength(items) > MAX_IO_MAPPING_LENGTH)
            {
                isSuccess = false;
                string itemMsg = string.Format(
                    CultureInfo.CurrentUICulture,
                    Resource.VALIDATOR_ERROR_MSG_INPUT_EXCEED_IO_MAPPING,
                    MAX_IO_MAPPING_LENGTH);
                ValidationHeler.AddMessage(result, Severity.Error, itemMsg, devObjGuid);
            }

            if (service.GetOutputIOMappingLength(items) > MAX_IO_MAPPING_LENGTH)
            {
                isSuccess = false;
                string itemMsg = string.Format(
                    CultureInfo.CurrentUICulture,
                    Resource.VALIDATOR_ERROR_MSG_OUTPUT_EXCEED_IO_MAPPING,
                    MAX_IO_MAPPING_LENGTH);

                ValidationHeler.AddMessage(result, Severity.Error, itemMsg, devObjGuid);
            }
            return isSuccess; 
        } 

        /// <summary>
        /// Every message in this class goes through this property. Overriding it in a subclass
        /// redirects them; by default it returns the shared APEnvironment helper on each access.
        /// </summary>
        protected virtual IValidationHelper ValidationHeler { get { return APEnvironment.ValidationHelper; } }
    }
}
