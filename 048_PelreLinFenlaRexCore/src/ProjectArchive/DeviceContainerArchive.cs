/*
 * Adds two ordered GUID lists for a container's attached devices to the fieldbus device archive: a
 * main list and a left-side list. It also adds a helper that builds a placeholder device for a
 * GUID whose archive cannot be restored. The placeholder takes its name and, when available, its
 * device identification from the project tree, with its product fields set to the unknown markers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    [TypeGuid("{976C7B2F-E2EC-4DB4-A8D8-45FBB6E57C7F}")]
    [StorageVersion("1.0.0.1")]
    class DeviceContainerArchive : FieldbusDeviceArchive, IDeviceContainerArchive
    {
        #region members
        [DefaultSerialization("Devices")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.0.0.1")]
        public List<Guid> DeviceGuidList { get; set; }

        /// <summary>
        /// Carries a later storage version than the other members. ControllerArchive treats a null
        /// or empty list as having no left-side devices.
        /// </summary>
        [DefaultSerialization("LeftSideDevices")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("1.2.0.0")]
        public List<Guid> LeftDeviceGuidList { get; set; }
        #endregion

        protected IDevice MakeUnknownDevice(Guid instanceGuid)
        {
            DeviceBase device = new DeviceBase();
            device.InstanceId = instanceGuid;

            try
            {
                IDeviceObject5 objectDevice = null;
                IPSNode nodeDevice = ProjectStructureHelper.FindNode(device.InstanceId);
                if (nodeDevice != null)
                {
                    device.DisplayName = nodeDevice.GetName(false);

                    // The device object is used only when it is an IDeviceObject5; otherwise the
                    // identity falls back to the empty one below.
                    objectDevice = DeviceObjectHelper.GetDeviceObject(nodeDevice) as IDeviceObject5;
                }

                DiaDeviceIdentificationFactory diaDeviceIdFactory = new DiaDeviceIdentificationFactory();
                if (objectDevice != null)
                {
                    device.Id = diaDeviceIdFactory.Create(objectDevice.DeviceIdentificationNoSimulation, DeviceCategory.SlaveDevice, ProductType.Unknown, FenlaRexConst.UNKOWN_DDF_PRODUCT_CLASS, FenlaRexConst.UNKOWN_DDF_PRODUCT_CODE, FenlaRexConst.UNKOWN_DDF_VERSION);
                }
                else
                {
                    // With no device object the identity has zero type and empty id and version,
                    // so only the GUID and perhaps the name tell the device apart.
                    device.Id = diaDeviceIdFactory.Create(0, string.Empty, string.Empty, ProductType.Unknown, FenlaRexConst.UNKOWN_DDF_PRODUCT_CLASS, FenlaRexConst.UNKOWN_DDF_PRODUCT_CODE, FenlaRexConst.UNKOWN_DDF_VERSION);
                }
            }
            catch
            {
                // A failure midway still returns the partly filled device, so callers always get a
                // device carrying at least the GUID.
                return device;
            }
            return device;
        }
    }
}
