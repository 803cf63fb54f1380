/*
 * Checks, after a compile, that a device's configuration values lie within their declared ranges
 * and that a Modbus transmission mode has been chosen, adding an error message on the device
 * object for each failure. A subclass picks the devices it handles through IsTargetDevice, which
 * GetMatch turns into a match code, and supplies the parser that reads the configuration.
 * ValidateAfterCompile reports success without checking for null input, devices excluded from
 * build, devices disabled directly or through an ancestor, and devices with no non-simulation
 * identification.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    internal abstract class BaseConfigValueValidator : ICompileValidator
    {
        protected abstract bool IsTargetDevice(IDeviceIdentification id);

        protected abstract BaseConfigParser InitConfigParser(
            ConnectorEditorObjectProvider objectProvider);

        public MatchCode GetMatch(IDeviceIdentification id)
        {
            return IsTargetDevice(id) ? MatchCode.Device : MatchCode.Unknown;
        }

        public virtual bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            var success = true;
            if (deviceObj == null || result == null)
                return success;
            // Objects that are not IDeviceObject5 count as passed rather than failed.
            if (!(deviceObj is IDeviceObject5 deviceObject5) ||
                APEnvironment.ObjectHelper.IsExcludedFromBuild(deviceObject5.MetaObject))
                return success;
            if (IsDisabledDevice(deviceObject5))
                return success;
            if (deviceObject5.DeviceIdentificationNoSimulation == null)
                return success;
            success = ValidateConfigurationValueRange(deviceObject5, result);
            return success;
        }

        private bool ValidateConfigurationValueRange(IDeviceObject5 deviceObject5,
            IValidationResult result)
        {
            var objectProvider = new ConnectorEditorObjectProvider(
                deviceObject5.MetaObject.ProjectHandle, deviceObject5.MetaObject.ObjectGuid, null);
            var configParser = InitConfigParser(objectProvider);
            // The cast yields null for any other parser type, so the transmission mode check then
            // passes. Later steps only ever set success to false, so a failure here is kept.
            var success = ValidateTransModeValue(configParser as FModbusConfigParser, deviceObject5,
                result);
            foreach (var propertyInfo in configParser.GetType().GetProperties())
            {
                // Only properties marked RangeValidate are checked.
                var objs = propertyInfo.GetCustomAttributes(typeof(RangeValidateAttribute), true);
                if (objs == null || !objs.Any())
                    continue;
                // If a property's value lacks these members, the runtime binder throws and that
                // property is skipped without a message.
                try
                {
                    // The value is read dynamically and must expose Value and a two-element Range.
                    // Both bounds are inclusive: with Range {1, 247}, the values 1 and 247 pass
                    // while 0 fails.
                    dynamic ruleValue = propertyInfo.GetValue(configParser);
                    if (!(ruleValue.Value < ruleValue.Range[0] || ruleValue.Value > ruleValue.Range[1]))
                        continue;
                    success = false;
                    string msg = string.Format(Resource.VALUE_RANGE,
                        ruleValue.Range[0],
                        ruleValue.Range[1]);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg,
                        deviceObject5.MetaObject.ObjectGuid);
                }
                catch (Exception)
                {
                }
            }

            return success;
        }

        private bool ValidateTransModeValue(FModbusConfigParser configParser, IObject deviceObject,
            IValidationResult result)
        {
            var success = true;
            // The enum member is compared through its integer value because TransMode.Value holds
            // a number.
            if (configParser != null &&
                configParser.TransMode.Value ==
                Convert.ToInt32(TransMode.None, CultureInfo.InvariantCulture))
            {
                success = false;
                var msg = Resource.TRANSMISSION_MODE_EMPTY_ERROR;
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg,
                    deviceObject.MetaObject.ObjectGuid);
            }

            return success;
        }

        /// <summary>
        /// Walks up the parent chain one device at a time. It returns true at the first disabled
        /// device, and false once a parent lookup yields null.
        /// </summary>
        private bool IsDisabledDevice(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
                return false;
            if (!deviceObject.Disable)
            {
                var parentGuid = APEnvironment.ObjectHelper.GetParentGuid(
                    deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
                var parentDevice = APEnvironment.DeviceObjectHelper.GetDeviceObject(parentGuid);
                return IsDisabledDevice(parentDevice);
            }

            return true;
        }
    }
}
