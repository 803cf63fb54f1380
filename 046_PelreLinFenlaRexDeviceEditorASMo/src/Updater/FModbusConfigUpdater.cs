/*
 * Carries a function card's Modbus setup across a device update. HandleBeforeUpdate takes a
 * snapshot of the slave channels of each matching old device, keyed by the update's object guid.
 * HandleAfterUpdate then copies the configured connector host parameters onto the new device and
 * recreates the saved channels, capped at the new device's channel limit. HandleBeforeUpdate must
 * run first, because it creates the SlaveChannels dictionary that ConvertExchangeItems reads. Only
 * devices whose old identification matches AS_F232, AS_F422 or AS_F485 are touched, and connector
 * id 2 is used on both sides.
 */
#pragma warning disable 1591

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Updater
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Devices.Interface;
    using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
    using global::PelreLin.FenlaRex.CommonUtilities;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;
    using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
    using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
    using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

    /// <summary>
    /// Converts the Modbus configuration of function card devices when the device is updated.
    /// </summary>
    [TypeGuid("{2C31698B-FDE8-48C7-814C-4E74F420F43E}")]
    public class FModbusConfigUpdater : IDeviceUpdater2
    {
        /// <summary>
        /// Id of the host parameter that holds the transmission mode; only this parameter gets the
        /// FENLARIA remapping in ConvertParam.
        /// </summary>
        private const long PARAM_ID_TRANSMISSION_MODE = 0x2;

        /// <summary>
        /// Gets device category that this converter can accept. 
        /// </summary>
        public DeviceCategory Category
        {
            get
            {
                return DeviceCategory.FunctionCard;
            }
        }

        private IDeviceConverter DeviceConverter
        {
            get
            {
                // Resolved from the component manager on every access rather than cached in a
                // field.
                return ComponentManager.Singleton.GetSystemInstance<IDeviceConverter>();
            }
        }

        /// <summary>
        /// Filled in HandleBeforeUpdate and read in ConvertExchangeItems, which looks it up by the
        /// same ObjectGuid taken from the update.
        /// </summary>
        private IDictionary<Guid, IList<IModbusExchangeItem>> SlaveChannels { get; set; }


        /// <summary>
        /// This method will be called before any device update.
        /// </summary>
        /// <param name="deviceUpdateList"> Device update informations. </param>
        public void HandleBeforeUpdate(IEnumerable<IDeviceUpdate> deviceUpdateList)
        {
            // Recreated on every call, so a snapshot from an earlier batch is dropped even if the
            // new list is null or empty.
            this.SlaveChannels = new Dictionary<Guid, IList<IModbusExchangeItem>>();

            if (deviceUpdateList == null || !deviceUpdateList.Any())
            {
                return;
            }

            foreach (IDeviceUpdate deviceUpdate in deviceUpdateList)
            {
                // Uses the old device id because the snapshot must come from the device as it was
                // before the update.
                if (!this.IsTargetDevice(deviceUpdate.OldDeviceId))
                {
                    continue;
                }

                var originalDeviceObject = deviceUpdate.OriginalDeviceObject as IDeviceObject5;
                if (originalDeviceObject == null)
                {
                    continue;
                }

                // HandleAfterUpdate reads the same connector id 2, so the snapshot and the
                // conversion refer to the same connector.
                var originalConnector = APEnvironment.DeviceObjectHelper.GetConnector(originalDeviceObject, 2);
                if (originalConnector == null)
                {
                    continue;
                }

                // When the update has no node, -1 is passed as the project handle.
                var parser = CreateParser(deviceUpdate.CanFindNode ? deviceUpdate.Node.ProjectHandle : -1, deviceUpdate.ObjectGuid, originalConnector);
                if (parser == null)
                {
                    continue;
                }

                var slaveList = parser.DataExchangeService.LoadSlaveChannels(originalConnector);
                // If two updates share a guid, the first snapshot is kept and later ones are
                // ignored.
                if (!this.SlaveChannels.ContainsKey(deviceUpdate.ObjectGuid))
                {
                    this.SlaveChannels.Add(deviceUpdate.ObjectGuid, slaveList);
                }
            }
        }

        /// <summary>
        /// This method will be called after device updated.
        /// </summary>
        /// <param name="deviceUpdate"> Device update informations. </param>
        public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate == null)
            {
                return;
            }

            if (!this.IsTargetDevice(deviceUpdate.OldDeviceId))
            {
                return;
            }

            var originalDeviceObject = deviceUpdate.OriginalDeviceObject as IDeviceObject5;
            if (originalDeviceObject == null)
            {
                return;
            }

            // This object is only used to look up match info; the object that gets edited comes
            // from GetObject(true) below.
            var newDeviceObj = deviceUpdate.Node.GetObject(false) as IDeviceObject5;
            if (newDeviceObj == null)
            {
                return;
            }

            IDeviceMatchInfo matchInfo = null;
            // The match info supplies the Subcategory that TryGetSourceParam uses to decide which
            // parameters may be copied.
            if (!EditorConfigData.Instance.GetMatchInfo(newDeviceObj, out matchInfo))
            {
                return;
            }

            var deviceObjectForWorkspace = deviceUpdate.Node.GetObject(true) as IDeviceObject;
            if (deviceObjectForWorkspace == null)
            {
                return;
            }

            bool isModified = false;
            try
            {
                var originalConnector = APEnvironment.DeviceObjectHelper.GetConnector(originalDeviceObject, 2);
                var modifiedConnector = APEnvironment.DeviceObjectHelper.GetConnector(deviceObjectForWorkspace, 2);
                if (originalConnector == null || modifiedConnector == null)
                {
                    return;
                }

                isModified = this.ConvertConfiguredParam(matchInfo, originalConnector, modifiedConnector);
                // The result is OR-ed in, so the object is marked modified if either the parameter
                // copy or the channel copy changed anything.
                isModified |= this.ConvertExchangeItems(deviceUpdate.ObjectGuid, newDeviceObj, modifiedConnector);
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }
            finally
            {
                // Runs on the early return and after a logged exception as well; in both of those
                // paths isModified is still false when the workspace object is handed back.
                SystemInstances.ObjectMgr.SetObject(deviceObjectForWorkspace.MetaObject, isModified, null);
            }
        }

        private bool IsTargetDevice(IDeviceIdentification id)
        {
            // A device counts as a target if it matches any one of the three identifications.
            bool isKnowledgeNeeded = EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "AS_F232") ||
                            EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "AS_F422") ||
                            EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "AS_F485");
            return isKnowledgeNeeded;
        }

        private bool ConvertConfiguredParam(IDeviceMatchInfo matchInfo, IConnector srcConnector, IConnector targetConnector)
        {
            var isModified = false;
            foreach (var newParam in targetConnector.HostParameterSet)
            {
                // The cast can yield null for parameters of another type, and TryGetSourceParam
                // rejects those.
                isModified |= this.ConvertParam(matchInfo.Subcategory, srcConnector, newParam as IParameter20);
            }

            return isModified;
        }

        /// <summary>
        /// Returns true whenever a matching source parameter exists, even if the copied value
        /// equals the old one. For example, if the source transmission mode (id 2) holds SCMRS as a
        /// string and the source enum has three entries but the target has two, the target is set
        /// to None.
        /// </summary>
        private bool ConvertParam(string subcategory, IConnector srcConnector, IParameter20 param)
        {
            IDataElement7 srcParam;

            if (!this.TryGetSourceParam(subcategory, srcConnector, param, out srcParam))
            {
                return false;
            }
            /// Indicate whether the transmission mode was configured as FENLARIA or not
            bool isFENLARIAConfig = srcParam.Value == Convert.ToInt32(TransMode.SCMRS, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture) &&
                               param.Id == PARAM_ID_TRANSMISSION_MODE;

            /// if SCMRS config found on Connector Param
            if (isFENLARIAConfig)
            {
                /// Get srcConnector enum data
                IEnumerationDataElement srcEnumValue = srcParam as IEnumerationDataElement;
                /// Get targetConnector enum data
                IEnumerationDataElement targetEnumValue = param as IEnumerationDataElement;

                /// As device mode select list can be different for different devices like DVPCPU device has different device List
                /// FCOPM device has only 232, 485, which is common for all other function card device and FCOPM device
                /// All other function card device supports 232,422,485  
                /// dwonload source parameter value to destination by correcting value as per destination supported value 
                if (srcEnumValue.EnumerationValues.Cast<object>().Count() != targetEnumValue.EnumerationValues.Cast<object>().Count())
                {
                    // When the source and target enum lists differ in length, the FENLARIA value may
                    // not exist on the target, so the mode is reset to None instead of being
                    // copied.
                    param.Value = Convert.ToInt32(TransMode.None, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture);
                    // Returning here skips ConvertParameter, so the reset value is not overwritten
                    // by the source value.
                    return true;
                }
            }
            /// convert param as usual case
            this.DeviceConverter.ParamConverter.ConvertParameter(srcParam, param as IDataElement7);

            // The result of ConvertParameter is not checked; reaching this point always reports a
            // change.
            return true;
        }

        private bool TryGetSourceParam(string subcategory, IConnector srcConnector, IParameter20 param, out IDataElement7 srcParam)
        {
            srcParam = null;
            if (param == null)
            {
                return false;
            }

            // Only parameters listed for this subcategory in the editor configuration are copied;
            // all others keep the new device's defaults.
            if (!EditorConfigData.Instance.ContainsParam(subcategory, param.Id))
            {
                return false;
            }

            if (!srcConnector.HostParameterSet.Contains(param.Id))
            {
                return false;
            }

            // The cast can fail for non-data-element parameters, in which case the method reports
            // no source parameter.
            srcParam = srcConnector.HostParameterSet.GetParameter(param.Id) as IDataElement7;
            return srcParam != null;
        }

        private bool ConvertExchangeItems(Guid guid, IDeviceObject5 newDeviceObj, IConnector targetConnector)
        {
            var isModified = false;
            try
            {
                IList<IModbusExchangeItem> list;
                // No snapshot means HandleBeforeUpdate skipped this device, for example because it
                // was not a target or its connector or parser was missing.
                if (!this.SlaveChannels.TryGetValue(guid, out list))
                {
                    return isModified;
                }

                // The parser is built against the new device's project and object, so channels are
                // created on the updated connector.
                var parser = CreateParser(newDeviceObj.MetaObject.ProjectHandle, newDeviceObj.MetaObject.ObjectGuid, targetConnector);
                int maxCount = (int)parser.DataExchangeService.MaxChannelNumber;
                // Saved channels beyond the new device's limit are dropped from the end; for
                // example, 10 saved channels with a maximum of 8 gives channels 0 to 7.
                maxCount = list.Count > maxCount ? maxCount : list.Count;

                for (int i = 0; i < maxCount; i++)
                {
                    // Each saved exchange item is wrapped in a new model before it is handed to
                    // CreateSlaveChannel.
                    var model = new ModbusExchangeModel(list[i]);
                    parser.DataExchangeService.CreateSlaveChannel(targetConnector, model);
                    isModified = true;
                }
            }
            catch (ArgumentException)
            {
                // Only ArgumentException is caught here; other exceptions reach the catch in
                // HandleAfterUpdate. Channels created before the failure stay, and isModified
                // keeps its value.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), Resource.ERROR_INVALID_PARAMETER, null);
            }

            return isModified;
        }

        private static FModbusConfigParser CreateParser(int projectHandle, Guid guid, IConnector srcConnector)
        {
            // The same provider construction serves both the snapshot of the old device and the
            // rebuild on the new one.
            ConnectorEditorObjectProvider objProvider = new ConnectorEditorObjectProvider(projectHandle, guid, null);
            return new FModbusConfigParser(objProvider, srcConnector);
        }
    }
}
