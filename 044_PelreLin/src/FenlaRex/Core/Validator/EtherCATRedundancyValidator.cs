/*
 * Holds two validators that limit how many EtherCAT ports a controller of the AX864 series may use
 * once EtherCAT redundancy is on. Each one sums the ports already in use for EtherCAT with the
 * controller's redundancy count and compares the total with the controller's fieldbus maximum. The
 * compile validator runs on the controller itself. The add validator runs when an EtherCAT master
 * is added and first resolves the controller that owns the parent node. A negative maximum or a
 * redundancy count of zero or less turns off both checks.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManagement;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{F761BA4B-B702-4D32-8F69-9AE00BDADF70}")]
    public class EcatRedundancyCompileValidator : ICompileValidator
    {
        /// <summary>
        /// Matches by type id only devices that DeviceTypeHelper treats as the AX864 series.
        /// </summary>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (DeviceTypeHelper.Instance.IsSameDevice(id, DeviceTypeConstants.AX864_DEVICE_SERIES))
            {
                return MatchCode.TypeId;
            }
            return MatchCode.Unknown;
        }

        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // A count of zero or less means redundancy is off, and compilation passes without any
            // port lookup.
            int num = Utility.GetEthercatRedundancyNum(deviceObj);
            if (num > 0)
            {
                // The runtime device is found through the object's meta object GUID, and its
                // EtherCAT ports that are in use are collected.
                List<IPort> inUsePorts = ((IDiaDeviceManager)APEnvironment.DeviceMgr).FindDevice(((IObject)deviceObj).MetaObject.ObjectGuid).GetInUsePorts(FBusType.EtherCAT);
                int maxNumFieldbus = Utility.GetMaxNumFieldbus(deviceObj, FBusType.EtherCAT);
                // This fails only when the total goes above the maximum. For example, with a
                // maximum of 4, 2 ports in use and 2 redundant, the total is 4 and the check
                // passes.
                if (maxNumFieldbus >= 0 && inUsePorts.Count + num > maxNumFieldbus)
                {
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, Resource.ETHERCAT_REDUNDANCY_EXCEED_MAXIUM);
                    return false;
                }
            }
            return true;
        }
    }

    [TypeGuid("{F761BA4B-B702-4D32-8F69-9AE00BDADF71}")]
    public class EcatRedundancyAddValidator : IBeforeAddValidator
    {
        /// <summary>
        /// Matches the EtherCAT master by both device type and id.
        /// </summary>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (DeviceTypeHelper.Instance.IsSameDevice(id, DeviceTypeConstants.ETHERCAT_MASTER_DEVICE_TYPE, DeviceTypeConstants.ETHERCAT_MASTER_ID))
            {
                return MatchCode.TypeId;
            }
            return MatchCode.Unknown;
        }
        public bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result)
        {
            // The parent node may lie below the controller, so the controller GUID is resolved
            // from it before the lookup.
            Guid parentUid = ProjectStructureHelper.Instance.GetControllerGuid(parentNode);

            IDevice parentDevice = ((IDiaDeviceManager)APEnvironment.DeviceMgr).FindDevice(parentUid);

            // Adding is allowed when the controller is unknown, has no device property, or is not
            // of the AX864 series.
            if (parentDevice == null || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(parentDevice.Id, out var deviceProperty) 
                || !DeviceTypeHelper.Instance.IsSameDevice(parentDevice.Id,DeviceTypeConstants.AX864_DEVICE_SERIES))
            {
                return true;
            }
            // The controller's device object is read from the parent node's project. The
            // redundancy count and the maximum are read from it.
            var dev = APEnvironment.DeviceObjectHelper.GetDeviceObject(parentUid, parentNode.ProjectHandle) as IDeviceObject5;
            int ethercatRedundancyNum = Utility.GetEthercatRedundancyNum(dev);
            if (ethercatRedundancyNum > 0)
            {
                List<IPort> inUsePorts = parentDevice.GetInUsePorts(FBusType.EtherCAT);

                int maxNumFieldbus = Utility.GetMaxNumFieldbus(dev, FBusType.EtherCAT);

                // Equality already fails here. With a maximum of 4, 2 ports in use and 2
                // redundant, the add is rejected, while the compile check accepts that same state.
                if (maxNumFieldbus >= 0 && inUsePorts.Count + ethercatRedundancyNum >= maxNumFieldbus)
                {
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, Resource.CANNOTADDSINCEREDUNDANCY);
                    return false;
                }
            }


            return true;



        }
    }
}
