/*
 * Maps a controller and its attached devices to and from an archive that stores only GUIDs. The
 * device, port and bridge archives themselves go into shared lists that the caller passes in.
 * ConvertFrom first archives the controller's own ports through the base class, then archives each
 * local device and records its GUID in one of two ordered lists: devices with a negative position
 * go to the left-side list, the rest to the main list. ConvertTo rebuilds the controller through
 * the base class, then resolves each GUID against the shared device archive list and re-adds the
 * devices in stored order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Devices.Interface;
using System.Linq;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    [TypeGuid("{A18AD386-E594-47BF-9F92-8875B5A9BC90}")]
    [StorageVersion("1.0.0.1")]
    class ControllerArchive : DeviceContainerArchive, IControllerArchive
    {
        #region IDControllerArchive

        public IControllerArchive ConvertFrom(IController controller, List<IPortArchive> portArchives, 
            List<IBridgeArchive> bridgeArchives, List<IDeviceArchive> deviceArchives)
        {
            // A null controller yields null without touching the shared lists.
            if (controller == null)
            {
                return null;
            }

            // The base conversion fills PortGuidList and adds port and bridge archives to the
            // shared lists. If it fails, the controller archive is abandoned before any device is
            // archived.
            if (ConvertFrom(controller, portArchives, bridgeArchives) == null)
            {
                return null;
            }

            try
            {
                if (controller.LocalDevices != null)
                {
                    // Both GUID lists are recreated on every call, so converting again replaces
                    // the recorded order rather than appending to it.
                    DeviceGuidList = new List<Guid>();
                    LeftDeviceGuidList = new List<Guid>();
                    foreach (IDevice device in controller.LocalDevices)
                    {
                        // Left-side devices are archived as plain DeviceArchive objects, which
                        // hold identity, names and GUID but no ports.
                        if (device.Position < 0)
                        {
                            IDeviceArchive deviceArchive = new DeviceArchive().ConvertFrom(device);
                            if (deviceArchive != null)
                            {
                                LeftDeviceGuidList.Add(deviceArchive.InstanceGuid);
                                // Contains goes through Equals, which DeviceArchive bases on
                                // InstanceGuid. A device already archived under the same GUID is
                                // therefore not added again, although its GUID is still recorded
                                // here.
                                if (!deviceArchives.Contains(deviceArchive))
                                {
                                    deviceArchives.Add(deviceArchive);
                                }
                            }
                        }
                        else
                        {
                            IDeviceArchive deviceArchive = null;
                            if (device is INIODevice)
                            {
                                deviceArchive = new NIODeviceArchive().ConvertFrom(device as INIODevice, portArchives, bridgeArchives, deviceArchives);
                            }
                            else
                            {
                                deviceArchive = new IODeviceArchive().ConvertFrom(device, portArchives, bridgeArchives);
                            }

                            if (deviceArchive != null)
                            {
                                DeviceGuidList.Add(deviceArchive.InstanceGuid);
                                if (!deviceArchives.Contains(deviceArchive))
                                {
                                    deviceArchives.Add(deviceArchive);
                                }
                            }
                        }
                    }
                }

                return this;
            }
            catch
            {
                // An exception leaves the GUID lists holding only the devices handled so far, yet
                // the partly filled archive is still returned.
                return this;
            }
        }

        public override IDevice ConvertTo(List<IDeviceArchive> deviceArchives, 
            List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives,
            List<IFieldbusArchive> fieldbusArchives)
        {
            try
            {
                ControllerBase controller = base.ConvertTo<ControllerBase>(portArchives, bridgeArchives, fieldbusArchives);
                if (controller == null)
                {
                    return null;
                }

                // An unknown product type takes a separate path. The identity is rebuilt with
                // ProductType.Plc while every other field is kept, all ports are removed, and the
                // controller is returned without any local devices.
                if (controller.Id.ProductType == ProductType.Unknown)
                {
                    DiaDeviceIdentificationFactory diaDeviceIdFactory = new DiaDeviceIdentificationFactory();
                    controller.Id = diaDeviceIdFactory.Create(controller.Id.Type, controller.Id.Id, controller.Id.Version, ProductType.Plc, controller.Id.ProductClass, controller.Id.ProductCode, controller.Id.DDFVersion);
                    foreach (IPort port in controller.GetPorts())
                    {
                        controller.RemovePort(port.PortId);
                    }

                    return controller;
                }

                // Main devices are renumbered from 1 in stored order, whatever positions they had
                // when saved. For example, three GUIDs get positions 1, 2 and 3.
                int position = 1;
                foreach (Guid deviceInstanceGuid in DeviceGuidList)
                {
                    IDeviceArchive deviceArchive = deviceArchives.Find(devcieArchive => devcieArchive.InstanceGuid == deviceInstanceGuid);
                    IDevice device = null;
                    if (deviceArchive is IIODeviceArchive)
                    {
                        device = (deviceArchive as IIODeviceArchive).ConvertTo<DeviceBase>(portArchives, bridgeArchives);
                    }
                    else if (deviceArchive is INIODeviceArchive)
                    {
                        device = (deviceArchive as INIODeviceArchive).ConvertTo(deviceArchives);
                    }

                    //if deviceArchive is null or not exsited in project archive, or its conversion gave nothing, we also need to make it a unknown device
                    if (device == null)
                    {
                        // MakeUnknownDevice does not return null, so every stored GUID still
                        // yields a device and the numbering stays contiguous.
                        device = MakeUnknownDevice(deviceInstanceGuid);
                    }

                    //If it's ever saved in an unknown project, this device had be assigned the wrong parent ID
                    device.ParentId = InstanceGuid;
                    device.Position = position++;

                    controller.AddLocalDevice(device);
                }

                if (LeftDeviceGuidList == null || !LeftDeviceGuidList.Any())
                {
                    return controller;
                }

                // Left-side devices get negative positions counted back from the list size. With
                // three GUIDs that all resolve, they are inserted at indexes 0, 1 and 2 with
                // positions -3, -2 and -1, ahead of the main devices.
                position = 0;
                int count = LeftDeviceGuidList.Count;
                foreach (Guid deviceInstanceGuid in LeftDeviceGuidList)
                {
                    IDeviceArchive deviceArchive = deviceArchives.Find(devcieArchive => devcieArchive.InstanceGuid == deviceInstanceGuid);
                    if (deviceArchive != null)
                    {
                        IDevice device = deviceArchive.ConvertTo<DeviceBase>();
                        //check the device, whether it exist in current project environment
                        IDiaDeviceProperty diaDeviceProperty;
                        // A left-side device with no archive, or whose identity is not in the
                        // device repository, is dropped instead of becoming an unknown device.
                        // Position advances only for devices that are inserted.
                        if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(device.Id, out diaDeviceProperty))
                        {
                            device.ParentId = InstanceGuid;
                            device.Position = position - count;

                            controller.InsertLocalDevice(position, device);
                            ++position;
                        }
                    }
                }

                return controller;
            }
            catch
            {
                // Any exception discards the whole controller and returns null.
                return null;
            }
        }

        #endregion
    }
}
