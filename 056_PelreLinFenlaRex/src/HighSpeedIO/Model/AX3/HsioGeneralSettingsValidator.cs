/*
 * Checks the high-speed IO settings of a built-in IO device after compile and reports each problem
 * as an error message in the validation result instead of throwing. ValidateAfterCompile skips
 * devices that GetMatch does not claim. It builds the HSIO and digital IO configurations through a
 * config factory, loads both, and then branches on whether any physical channel is occupied. With
 * no occupied channel, it flags leftover child devices, enabled logical functions and selected
 * interrupt sources. Otherwise it first compares pulse-output axis versions with the project, then
 * checks the owners of each occupied channel.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using Sdk.ConfigurableComponent;
    using PelreLin.FenlaRex.Core;
    using PelreLin.FenlaRex.Core.Interface;
    using global::PelreLin.FenlaRex.Core.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    ///  Validator for HighSpeedIoSettings
    /// </summary>
    [TypeGuid("{D4A5529F-C53C-4F76-BF21-184BBB04C4D6}")]
    internal class HsioGeneralSettingsValidator : DeviceValidator
    {
        /// <inheritdoc/>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            // Digital IO is ruled out before the built-in check, so a device is matched only if it
            // fails IsDigitalIo and passes IsBuiltInIo.
            if (Utilities.IsDigitalIo(id))
            {
                return MatchCode.Unknown;
            }

            return Utilities.IsBuiltInIo(id) ? MatchCode.Device : MatchCode.Unknown;
        }

        /// <inheritdoc/>
        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Devices this validator does not claim pass without any message; true here means
            // there was nothing to check, not that the settings were valid.
            if (this.GetMatch(deviceObj.DeviceIdentification) == MatchCode.Unknown)
            {
                return true;
            }

            IConfigFactory configFactory = Utilities.CreateConfigFactory(deviceObj);

            // A missing factory fails validation but adds no message to result.
            if (configFactory == null)
            {
                return false;
            }

            var hsioCfg = configFactory.CreateHighSpeedIOConfig(deviceObj, null);

            // The digital IO configuration is found through the meta object named
            // "HSIO_DigitalIOCfg" in the HSIO parser and is created with hsioCfg passed in; the
            // as-cast yields null if the factory returns another type.
            var metaObj = hsioCfg.ConfigParser.GetMetaObject("HSIO_DigitalIOCfg", false);

            var dioCfg = configFactory.CreateDigitalIOConfig(metaObj.ObjectGuid, hsioCfg) as IDigitalIOConfig;

            (hsioCfg as IConfigurableComponent).LoadConfigData();
            // Both loads come before the reads of PhysicalChannels, LogicalFunctionList and
            // InterruptSettings below, which depend on the loaded data.
            dioCfg.LoadConfiguration();

            // This is a deferred query, so IsOccupied is read again each time it is enumerated,
            // both by Any here and by the loop in ValidatePhysicalChannelsOccupied.
            var occupiedPhysicalChannels = hsioCfg.PhysicalChannels.Where(channel => channel.IsOccupied);

            if (!occupiedPhysicalChannels.Any())
            {
                // On this path the PO axis version check is never run.
                return this.ValidateNonePhysicalChannelsOccupied(deviceObj.MetaObject.ProjectHandle, hsioCfg.ConfigParser, hsioCfg, dioCfg, deviceObj, result);
            }

            // check po axis for crossplatform
            if (!this.ValidatePoAxisCompatibility(hsioCfg, deviceObj, result))
            {
                // A version mismatch returns before any per-channel check, so channel errors are
                // not reported in the same run.
                return false;
            }

            return this.ValidatePhysicalChannelsOccupied(hsioCfg, dioCfg, occupiedPhysicalChannels, deviceObj, result);
        }

        /// <summary>
        /// Validate when there are non physical channels in hsio configuration.
        /// </summary>
        /// <param name="projectHandle">Current project handle.</param>
        /// <param name="configParser">IConfigurationParser object.</param>
        /// <param name="hsioCfg">IHighSpeedIOConfig object.</param>
        /// <param name="dioCfg">IDigitalIOConfig object.</param>
        /// <param name="deviceObj">HSIO device object.</param>
        /// <param name="result">validation result.</param>
        /// <returns>validation succeed or not.</returns>
        private bool ValidateNonePhysicalChannelsOccupied(int projectHandle, IConfigurationParser configParser, IHighSpeedIOConfig hsioCfg, IDigitalIOConfig dioCfg, IDeviceObject deviceObj, IValidationResult result)
        {
            bool bResult = true;
            // Each of these six function types has its own child device identification; such a
            // child still present under the HSIO device while no channel is occupied is an error,
            // one message per child.
            LogicalFunctionType[] logicalFuncOccupiedBySelf = { LogicalFunctionType.Cnt, LogicalFunctionType.SSI, LogicalFunctionType.Po, LogicalFunctionType.PoToggle, LogicalFunctionType.PoDirection, LogicalFunctionType.PWM2 };

            foreach (var funcType in logicalFuncOccupiedBySelf)
            {
                var hscDevId = configParser.GetDeviceIdentification(funcType) as IDeviceIdentification;

                if (APEnvironment.PSHelper.ExistsChildObject(projectHandle, deviceObj.MetaObject.ObjectGuid, hscDevId))
                {
                    bResult = false;
                    string msg;
                    IModuleIdentification module = hscDevId as IModuleIdentification;
                    // Module identifications also carry a module id, so they get the
                    // three-argument module message; plain device identifications report only Id
                    // and Type.
                    if (module != null)
                    {
                        msg = string.Format(Resources.ERROR_MSG_HSIO_NOT_CONFIG_MODULE_EXIST, module.Id, module.Type, module.ModuleId);
                    }
                    else
                    {
                        msg = string.Format(Resources.ERROR_MSG_HSIO_NOT_CONFIG_DEVICE_EXIST, hscDevId.Id, hscDevId.Type);
                    }

                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg, deviceObj.MetaObject.ObjectGuid);
                }
            }

            // Any enabled function also conflicts with having no occupied channel; all their names
            // go into a single message.
            var logicalFuncEnabled = hsioCfg.LogicalFunctionList.Where(func => func.Enabled);

            if (logicalFuncEnabled.Any())
            {
                var funcNames = new StringBuilder();
                foreach (var func in logicalFuncEnabled)
                {
                    // Each name gets a leading space, so functions named A and B produce " A B".
                    funcNames.Append(string.Format(" {0}", func.VisibleName));
                }

                bResult = false;
                string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_NOT_CONFIG_FUNC_ENABLED, funcNames.ToString());
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);
            }

            // With no interrupt settings there is nothing more to check, and the result gathered
            // so far is returned.
            if (dioCfg.InterruptSettings == null)
            {
                return bResult;
            }

            foreach (var kv in dioCfg.InterruptSettings)
            {
                var selectedSource = kv.Value;
                // A value other than 0 means an interrupt source is still selected; each such
                // entry gets its own message.
                if (!selectedSource.Equals(0))
                {
                    bResult = false;
                    string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_NOT_CONFIG_INTERRUPT_EXIST, kv.VisibleName);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Validate when there are physical channels in hsio configuration.
        /// </summary>
        /// <param name="hsioCfg">IHighSpeedIOConfig object.</param>
        /// <param name="dioCfg">IDigitalIOConfig object.</param>
        /// <param name="occupiedPhysicalChannels">Physical channels occupied by logical functions.</param>
        /// <param name="deviceObj">Device Object.</param>
        /// <param name="result">validation result.</param>
        /// <returns>validation succeed or not.</returns>
        private bool ValidatePhysicalChannelsOccupied(IHighSpeedIOConfig hsioCfg, IDigitalIOConfig dioCfg, IEnumerable<IPhysicalChannel> occupiedPhysicalChannels, IDeviceObject deviceObj, IValidationResult result)
        {
            // Each branch below adds at most one message per channel and then moves to the next
            // channel, so one bad channel does not hide the others.
            bool bResult = true;
            foreach (var physicalChannel in occupiedPhysicalChannels)
            {
                // The query does not depend on the channel, so if no function is enabled, every
                // occupied channel gets the same invalid-config error.
                var enabledlogicalFunctions = hsioCfg.LogicalFunctionList.Where(logicalFunc => logicalFunc.Enabled);
                if (!enabledlogicalFunctions.Any())
                {
                    bResult = false;
                    string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_CONFIG_INVALID, physicalChannel.Name);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);
                    continue;
                }

                var ownerFuncList = new List<ILogicalFunction>();
                // A function is added at most once, because the inner break stops at its first
                // logical channel found in this physical channel's Owner list.
                foreach (var logicalFunc in enabledlogicalFunctions)
                {
                    foreach (var logicalChannel in logicalFunc.LogicalChannels)
                    {
                        if (physicalChannel.Owner.Contains(logicalChannel))
                        {
                            ownerFuncList.Add(logicalFunc);
                            break;
                        }
                    }
                }

                // The channel is occupied but no enabled function owns it; this message uses Name,
                // while the multi-function messages use GetDisplayName.
                if (!ownerFuncList.Any())
                {
                    bResult = false;
                    string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_CONFIG_INVALID, physicalChannel.Name);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);
                    continue;
                }

                // One owning logical channel claimed by several enabled functions means they share
                // it; for example, if one owner appears in the LogicalChannels of two functions,
                // ownerFuncList.Count is 2 and this error is raised.
                if (physicalChannel.Owner.Count == 1 && ownerFuncList.Count > 1)
                {
                    var funcNames = new StringBuilder();
                    foreach (var func in ownerFuncList)
                    {
                        funcNames.Append(string.Format(" {0}", func.VisibleName));
                    }

                    bResult = false;
                    string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_PHYSICAL_CHANNEL_OCCUPIED_BY_MULTI_FUNC, physicalChannel.GetDisplayName(), funcNames.ToString());
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);

                    continue;
                }

                // This handles the case of several owners: it fails only when they are of
                // different channel types.
                if (!this.ValidatePhysicalChannelsOccupiedByMultiType(hsioCfg, physicalChannel, deviceObj, result))
                {
                    bResult = false;
                    continue;
                }

                // From here on only the first owning function is checked.
                var ownerFunc = ownerFuncList.FirstOrDefault();
                // The exact type is compared, so a subclass of Interrupt takes the device-object
                // branch; those functions need DeviceObjectInfo with a non-empty instance guid.
                if (ownerFunc.GetType() != typeof(Interrupt))
                {
                    if (ownerFunc.DeviceObjectInfo != null && !ownerFunc.DeviceObjectInfo.DeviceInstanceGuid.Equals(Guid.Empty))
                    {
                        continue;
                    }

                    bResult = false;
                    string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_LOGIC_FUNC_NOT_MATCH_OBJ_MISSING, ownerFunc.VisibleName);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);
                    continue;
                }

                // The interrupt's entry is found by turning underscores in ConfigItemPath into
                // dots, so path "X_0" matches name "X.0". A value of 0 there means no source is
                // selected. If no entry matches, no message is added.
                foreach (var kv in dioCfg.InterruptSettings)
                {
                    if (ownerFunc.VisibleName.Equals(kv.ConfigItemPath.Replace("_", ".")))
                    {
                        if (kv.Value == 0)
                        {
                            bResult = false;
                            string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_INTERRUPT_NOT_MATCH, ownerFunc.VisibleName);
                            APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);
                        }

                        break;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Validate if a physical channel is occupied by multi logical function.
        /// </summary>
        /// <param name="hsioCfg">IHighSpeedIOConfig object.</param>
        /// <param name="physicalChannel">Physical channel in hsio configuration.</param>
        /// <param name="deviceObj">Device object.</param>
        /// <param name="result">Validation result.</param>
        /// <returns>Validation succeed or not.</returns>
        protected bool ValidatePhysicalChannelsOccupiedByMultiType(IHighSpeedIOConfig hsioCfg, IPhysicalChannel physicalChannel, IDeviceObject deviceObj, IValidationResult result)
        {
            // Missing inputs are not treated as a conflict.
            if (hsioCfg == null || physicalChannel == null || physicalChannel.Owner == null)
            {
                return true;
            }

            // Two owners of the same type give one distinct type and pass; owners of two different
            // types give a count of 2 and fail.
            if (physicalChannel.Owner.Select(i => i.Type).Distinct().Count() <= 1)
            {
                return true;
            }

            // All functions are searched here, enabled or not, and every one with a channel in
            // Owner is joined as "A, B".
            var logicalFuncNames = hsioCfg.LogicalFunctionList.Where(func => func.LogicalChannels.Any(channel => physicalChannel.Owner.Contains(channel))).Select(i => i.VisibleName).Aggregate((a, b) => a + ", " + b);
            string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_PHYSICAL_CHANNEL_OCCUPIED_BY_MULTI_FUNC, physicalChannel.GetDisplayName(), logicalFuncNames);
            APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);

            return false;
        }

        /// <summary>
        /// Validate if the project po axis is compatible with hsio configuration
        /// </summary>
        /// <param name="hsioCfg">Hsio configuration</param>
        /// <param name="deviceObj">Device object</param>
        /// <param name="result">Validation result</param>
        /// <returns>Validation succeed or not.</returns>
        protected bool ValidatePoAxisCompatibility(IHighSpeedIOConfig hsioCfg, IDeviceObject deviceObj, IValidationResult result)
        {
            //// get po axis device object in project.
            IDeviceIdentification inuseDevId;
            // The PO axis device identification that the project uses is read from the editor
            // config under "HSIO_PO_AXIS"; if there is none, there is nothing to compare against.
            EditorConfigData.Instance.GetDeviceIdentification(deviceObj, "HSIO_PO_AXIS", out inuseDevId);
            if (inuseDevId == null)
            {
                return true;
            }

            //// get po axis in symbol for 4 axes
            bool bMismatchedPoAxis = false;
            // Axes 0 to 3 are each checked without stopping at the first mismatch, so each
            // incompatible axis gets its own message with its index.
            for (int i = 0; i < 4; i++)
            {
                var poAxisDevObjInSym = ((IDeviceObjectProvider)hsioCfg).GetDeviceObjectToRead(
                    string.Format("Po{0}_FunctionEnable", i), false);

                //// compare version with project
                if (poAxisDevObjInSym != null && poAxisDevObjInSym.DeviceIdentification != null)
                {
                    Version inuseVersion = new Version(inuseDevId.Version);
                    Version poAxisVersion = new Version(poAxisDevObjInSym.DeviceIdentification.Version);
                    if (poAxisVersion.Major != inuseVersion.Major ||
                        poAxisVersion.Minor != inuseVersion.Minor ||
                        poAxisVersion.Build != inuseVersion.Build)
                    {
                        string sErrorMessage = string.Format(Resources.ERROR_MSG_HSIO_NOT_COMPATIBLE_PO_AXIS, i);
                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, sErrorMessage, deviceObj.MetaObject.ObjectGuid);
                        bMismatchedPoAxis = true;
                    }
                }
            }

            return !bMismatchedPoAxis;
        }

        /// <summary>
        /// Gets the singleton instance of project tree service
        /// </summary>
        protected ProjectTreeService ProjectTreeSvc
        {
            get
            {
                return ProjectTreeService.Instance;
            }
        }
    }
}
