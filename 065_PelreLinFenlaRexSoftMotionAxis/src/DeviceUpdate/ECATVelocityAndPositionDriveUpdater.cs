/*
 * Carries axis parameters across a device update for motion drives, in two phases.
 * HandleBeforeUpdate runs first: it clears state and records, per object GUID, the original device
 * object of a velocity axis. For an ECAT velocity-and-position drive that the C2000 or M300 match
 * objects can convert and that has a single subdevice update, it records that subdevice's original
 * object instead. HandleAfterUpdate then finds the node holding the new object, looks up the
 * recorded original, checks that both have the axis connector, and copies every host parameter
 * into the new object, adding any that are missing. OriginalDeviceObjs is the state shared between
 * the two calls.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.SoftMotionAxis.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.DeviceUpdate
{
    [TypeGuid("{E9D05938-B69D-445E-BF0A-3C52C8ECBEA5}")]
    public class ECATVelocityAndPositionDriveUpdater : IDeviceUpdater2
    {
        public DeviceCategory Category
        {
            get
            {
                return DeviceCategory.MotionDrive;
            }
        }

        /// <summary>
        /// Keyed by the device update's ObjectGuid. It is filled only by HandleBeforeUpdate and
        /// replaced on each of its calls through Reset.
        /// </summary>
        protected Dictionary<Guid, IDeviceObject5> OriginalDeviceObjs
        {
            get;
            set;
        }

        /// <summary>
        /// These virtual accessors let a subclass supply other service instances; the base versions
        /// fetch them from the component manager or environment on each read.
        /// </summary>
        protected virtual IDeviceConverter DeviceConverter
        {
            get
            {
                return ComponentManager.Singleton.GetSystemInstance<IDeviceConverter>();
            }
        }

        protected virtual IDeviceMatcher DeviceMatcherInstance
        {
            get
            {
                return DeviceMatcher.Instance;
            }
        }

        private IDeviceUpdatable _c2000DeviceUpdateMatch;
        /// <summary>
        /// Created on first use and kept for the lifetime of the updater.
        /// </summary>
        protected virtual IDeviceUpdatable C2000DeviceUpdateMatch
        {
            get
            {
                return _c2000DeviceUpdateMatch ?? (_c2000DeviceUpdateMatch = new C2000DeviceUpdateMatch(
                    EditorConfigData.ConfigData, APEnvironment.DeviceTypeHelper));
            }
        }

        private IDeviceUpdatable _m300DriveUpdateMatch;
        protected virtual IDeviceUpdatable M300DriveUpdateMatch
        {
            get
            {
                return _m300DriveUpdateMatch ?? (_m300DriveUpdateMatch = new M300DeviceUpdateMatch(
                    EditorConfigData.ConfigData, APEnvironment.DeviceTypeHelper));
            }
        }

        protected virtual IProjectStructureHelper PSHelper
        {
            get { return APEnvironment.PSHelper; }
        }

        protected virtual IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        /// <summary>
        /// Does nothing without a new device id, or when neither the velocity-axis test nor the
        /// drive or single-subdevice test applies. It needs HandleBeforeUpdate to have run for the
        /// same batch; otherwise the lookup of the original object fails and no parameters are
        /// copied.
        /// </summary>
        public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate.NewDeviceId == null)
            {
                return;
            }

            // determine the node for which the device object to be updated
            IList<IPSNode> psnodes;
            // For a velocity axis, the updated object itself carries the axis connector; otherwise
            // the object is taken from the first child node.
            if (DeviceMatcherInstance.IsVelocityAxis(deviceUpdate.OldDeviceId))
            {
                psnodes = new List<IPSNode> { PSHelper.FindNode(deviceUpdate.ObjectGuid) };
            }
            else if (DeviceMatcherInstance.IsECATVelocityAndPositionDrive(deviceUpdate.NewDeviceId) ||
                deviceUpdate.SubdeviceUpdateList.Count == 1)
            {
                psnodes = PSHelper.GetChildren(-1, deviceUpdate.ObjectGuid);
            }
            else
            {
                return;
            }

            // Stops when no node was found.
            if (!psnodes.Any() && psnodes.Count != 1)
            {
                return;
            }

            IDeviceObject5 deviceObjInNode = null;
            bool setObjectResult = false;
            try
            {
                deviceObjInNode = psnodes[0].GetObject(true) as IDeviceObject5;
                if (deviceObjInNode == null)
                {
                    return;
                }

                IDeviceObject5 oldDeviceObj;
                if (!OriginalDeviceObjs.TryGetValue(deviceUpdate.ObjectGuid, out oldDeviceObj))
                {
                    return;
                }

                IConnector oldAxisConnector = oldDeviceObj.Connectors[Constants.AXIS_CONNECTOR_ID];
                IConnector targetAxisConnector = deviceObjInNode.Connectors[Constants.AXIS_CONNECTOR_ID];
                if (oldAxisConnector == null || targetAxisConnector == null)
                {
                    return;
                }

                // Both connectors are confirmed present here, which ConvertParameters needs
                // because it indexes them without checks.
                ConvertParameters(deviceObjInNode, oldDeviceObj);

                setObjectResult = true;

            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }
            finally
            {
                // The object is handed back to the object manager whenever it was obtained. The
                // flag is true only when conversion finished without an exception, so the early
                // returns inside try still reach this with false.
                if (deviceObjInNode != null)
                {
                    ObjectMgr.SetObject(deviceObjInNode.MetaObject, setObjectResult);
                }
            }
        }

        /// <summary>
        /// State is reset first, so only the updates of this batch are remembered. Entries without
        /// an original device object are skipped, and Dictionary.Add throws if two updates share an
        /// ObjectGuid.
        /// </summary>
        public void HandleBeforeUpdate(
            IEnumerable<IDeviceUpdate> deviceUpdateList)
        {
            this.Reset();
            foreach (IDeviceUpdate deviceUpdate in deviceUpdateList)
            {
                if (deviceUpdate.OriginalDeviceObject == null)
                {
                    continue;
                }

                if (DeviceMatcherInstance.IsVelocityAxis(deviceUpdate.OldDeviceId))
                {
                    OriginalDeviceObjs.Add(
                        deviceUpdate.ObjectGuid, deviceUpdate.OriginalDeviceObject);
                }
                else if (DeviceMatcherInstance.IsECATVelocityAndPositionDrive(deviceUpdate.OldDeviceId))
                {
                    // A drive update is recorded only when one of the two match objects accepts
                    // the pair of old and new ids.
                    if (!C2000DeviceUpdateMatch.CanConvert(deviceUpdate.OldDeviceId, deviceUpdate.NewDeviceId)
                        && !M300DriveUpdateMatch.CanConvert(deviceUpdate.OldDeviceId, deviceUpdate.NewDeviceId))
                    {
                        continue;
                    }

                    // The subdevice's original object is stored under the parent's ObjectGuid, the
                    // key HandleAfterUpdate uses to find it.
                    if (deviceUpdate.SubdeviceUpdateList.Count == 1)
                    {
                        OriginalDeviceObjs.Add(
                            deviceUpdate.ObjectGuid, deviceUpdate.SubdeviceUpdateList[0].OriginalDeviceObject);
                    }
                }
            }
        }

        private void Reset()
        {
            OriginalDeviceObjs = new Dictionary<Guid, IDeviceObject5>();
        }

        /// <summary>
        /// Creates a parameter in the target set that copies the source's name, description, read
        /// and write access, type and user comment. The string refs are created in the target set's
        /// own string table, and no channel is assigned.
        /// </summary>
        private IParameter AddParameter(IParameterSet2 targetParamSet, long paramId, IParameter10 sourceParam)
        {
            var stringTable = targetParamSet.StringTable;
            var visibleName = stringTable.CreateStringRef(string.Empty, string.Empty, sourceParam.VisibleName);
            var description = stringTable.CreateStringRef(string.Empty, string.Empty, sourceParam.Description);
            var readAccess = sourceParam.GetAccessRight(true);
            var writeAccess = sourceParam.GetAccessRight(false);

            var newParam = targetParamSet.AddParameter(paramId, visibleName,
                description, readAccess, writeAccess, ChannelType.None, sourceParam.ParamType, null);
            newParam.UserComment = sourceParam.UserComment;

            return newParam;
        }

        /// <summary>
        /// Walks every host parameter of the source axis connector and matches target parameters by
        /// id, then lets the system device converter move the values. A parameter that could not be
        /// added comes back null and is skipped.
        /// </summary>
        private void ConvertParameters(
            IDeviceObject5 targetDeviceObj, IDeviceObject5 sourceDeviceObj)
        {
            IParameterSet sourceParamSet = sourceDeviceObj.Connectors[Constants.AXIS_CONNECTOR_ID].HostParameterSet;
            IParameterSet targetParamSet = targetDeviceObj.Connectors[Constants.AXIS_CONNECTOR_ID].HostParameterSet;

            foreach (IParameter sourceParam in sourceParamSet)
            {
                IParameter targetParam = targetParamSet.GetParameter(sourceParam.Id);
                if (targetParam == null)
                {
                    targetParam = AddParameter(targetParamSet as IParameterSet2, sourceParam.Id,
                        sourceParam as IParameter10);
                }

                if (targetParam != null)
                {
                    DeviceConverter.ParamConverter.ConvertParameter(
                        sourceParam as IDataElement7, targetParam as IDataElement7);
                }
            }
        }
    }
}
