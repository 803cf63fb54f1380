/*
 * Rebuilds slave devices from their archive. ConvertTo makes a SlaveDevice through the base
 * conversion and gives an Unknown category the SlaveDevice category. When the archive holds more
 * than one port, it reduces the device to its Modbus side: each port with the Modbus flag sets the
 * identification. That identification comes from the linked slave node in the project tree or,
 * failing that, from the repository, and a non-Modbus port is removed. SlaveCopyArchive reuses
 * this class but never rejects unknown controllers.
 */
using PelreLin.FenlaRex.Core.Interface.Archive;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store Slave data
    /// </summary>
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{6484308E-303E-4A7F-AA33-705CE2151025}")]
    internal class SlaveArchive : FieldbusDeviceArchive, ISlaveArchive
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SlaveArchive() { }

        /// <summary>
        /// Convert to instance of Device.
        /// </summary>
        /// <param name="deviceArchives">List of all device archive.</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <param name="fieldbusArchives">List of all fieldbus archive.</param>
        /// <returns>Instance of Device</returns>
        public override IDevice ConvertTo(List<IDeviceArchive> deviceArchives, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives)
        {
            // This call and the category fix-up sit outside the try, so an exception here,
            // including one from a null device, reaches the caller instead of producing null.
            SlaveDevice device = ConvertTo<SlaveDevice>(portArchives, bridgeArchives, fieldbusArchives);

            // An Unknown category is replaced by SlaveDevice; every other identification field is
            // copied unchanged.
            if (device.Id.DeviceCategory == DeviceCategory.Unknown)
            {
                DiaDeviceIdentificationFactory factory = new DiaDeviceIdentificationFactory();
                device.Id = factory.Create(device.Id.Type, device.Id.Id, device.Id.Version, DeviceCategory.SlaveDevice, device.Id.ProductType, device.Id.ProductClass, device.Id.ProductCode, device.Id.DDFVersion);
            }

            try
            {
                // Only archives with more than one port go through the Modbus reduction.
                if(PortGuidList.Count > 1)
                {
                    ConvertMultiplePortsDevice(device);
                }
                
                // This check is overridable; SlaveCopyArchive returns false so slaves with unknown
                // controllers are still accepted.
                if (AreConnectControllersUnknown(device))
                    return null;

                return device;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Convert Port and Device archives to Device.
        /// </summary>
        /// <param name="device">The device to be converted to.</param>
        protected void ConvertMultiplePortsDevice(DeviceBase device)
        {
            // Only the last non-Modbus port seen is kept, so at most one port is removed: with
            // Modbus and Ethernet ports the Ethernet port goes, and with two non-Modbus ports only
            // the later one does.
            IPort removingPort = null;
            foreach (IPort p in device.OriginalPorts)
            {
                // Fieldbus is tested as a flag set; when several ports carry Modbus, the last one
                // sets the identification.
                if ((p.Fieldbus & FBusType.Modbus) != 0)
                {
                    DiaDeviceIdentificationFactory factory = new DiaDeviceIdentificationFactory();
                    PELTELOR.ElreVia.Core.Device.IDeviceIdentification slaveDevId = GetDeviceIdentificaitonWithTreeNode(p.Connection.Adapter.GetSlaveAdapter());
                    if(slaveDevId != null)
                    {
                        // The node's identification is reused with ProductType.Slave and empty
                        // strings for the remaining fields.
                        device.Id = factory.Create(slaveDevId.Type, slaveDevId.Id, slaveDevId.Version, ProductType.Slave, string.Empty, string.Empty, string.Empty);
                    }
                    else
                    {
                        // Without a tree-node identification, the repository property for the
                        // Modbus slave product name supplies the Id.
                        APEnvironment.DiaDeviceRepo.GetDeviceProperty(PelreLin.FenlaRex.Core.Interface.Constants.DeviceTypeConstants.DELTA_MODBUS_SLAVE_PRODUCT_NAME, out IDiaDeviceProperty property);
                        device.Id = property.Id;
                    }
                }
                else
                {
                    removingPort = p;
                }
            }
            
            if(removingPort != null)
            {
                // Removal happens after the loop, by the remembered port's numeric id.
                device.RemovePort((int)removingPort.PortId);
            }
        }

        /// <summary>
        /// Property to get IDeviceIdentificaiton of ISlaveAdapter.
        /// </summary>
        /// <param name="slaveAdapter">The ISlaveAdapter to be read.</param>
        /// <returns>Instance of IDeviceIdentificaiton</returns>
        protected PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetDeviceIdentificaitonWithTreeNode(ISlaveAdapter slaveAdapter)
        {
            // A null adapter yields null, so the caller falls back to the repository
            // identification.
            if(slaveAdapter == null)
            {
                return null;
            }

            try
            {
                IPSNode node = ProjectStructureHelper.FindNode(slaveAdapter.SlaveNodeGuid);
                // Any exception in this lookup, including the as-cast giving null, becomes a null
                // result.
                return (DeviceObjectHelper.GetDeviceObject(node) as IDeviceObject5).DeviceIdentificationNoSimulation;
            }
            catch
            {
                return null;
            }
        }
    }

}
