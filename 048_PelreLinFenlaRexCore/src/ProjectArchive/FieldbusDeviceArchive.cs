/*
 * Extends the device archive with port handling. On save, each original port of the device is
 * archived into a shared port list and referenced here by GUID; on load, those GUIDs are resolved
 * back into ports on a freshly built device. The port archive type comes from a virtual factory
 * method that subclasses can replace. A separate helper walks the project tree and device
 * repository to decide whether the controllers behind a device's connections can be identified.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    [TypeGuid("{18F601C5-7206-4A34-BBE2-0286618B2221}")]
    [StorageVersion("1.0.0.1")]
    class FieldbusDeviceArchive : DeviceArchive, IFieldbusDeviceArchive
    {
        #region IDeviceArchive
        public IDeviceArchive ConvertFrom(IDevice device, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives)
        {
            if (device == null)
            {
                return null;
            }

            // The plain device fields are copied first. A failure there returns null and leaves
            // the shared port list untouched.
            if (ConvertFrom(device) == null)
            {
                return null;
            }

            try
            {
                // PortGuidList is reset even when no port list is supplied, so a null portArchives
                // gives an archive with an empty, non-null port list.
                PortGuidList = new List<Guid>();
                if (portArchives == null)
                {
                    return this;
                }

                foreach (IPort port in device.OriginalPorts)
                {
                    IFieldbusPortArchive portArchive = CreateFieldbusPortArchive().ConvertFrom(port, bridgeArchives);
                    if (portArchive != null)
                    {
                        PortGuidList.Add(portArchive.InstanceGuid);
                        // The GUID is recorded even when an equal port archive is already in the
                        // shared list, so only the list entry is deduplicated.
                        if (!portArchives.Contains(portArchive))
                        {
                            portArchives.Add(portArchive);
                        }
                    }
                }

                return this;
            }
            catch
            {
                // An exception stops port archiving partway, yet this is still returned with the
                // GUIDs gathered so far.
                return this;
            }
        }

        public T ConvertTo<T>(List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives)
            where T : IDevice, new ()
        {
            try
            {
                T device = base.ConvertTo <T>();

                // With a null portArchives the device comes back with identity and names only, and
                // no ports.
                if (portArchives != null)
                {
                    foreach (Guid portGuid in PortGuidList)
                    {
                        // The as-cast passes over any port archive that is not a
                        // FieldbusPortArchive, as well as GUIDs with no archive.
                        FieldbusPortArchive portArchive = portArchives.Find(item => item.InstanceGuid == portGuid) as FieldbusPortArchive;
                        if (portArchive == null)
                        {
                            continue;
                        }

                        Devices.Port port = portArchive.ConvertTo<Devices.Port>(device, fieldbusArchives, bridgeArchives);
                        if (port != null)
                        {
                            device.AddPort(port);
                        }
                    }
                }

                return device;
            }
            catch
            {
                // Any exception, including one from adding ports to a device the base conversion
                // could not build, discards the result and returns default(T).
                return default(T);
            }
        }

        /// <summary>
        /// Subclasses override this to archive ports with a different port archive type.
        /// </summary>
        protected virtual IFieldbusPortArchive CreateFieldbusPortArchive()
        {
            return new FieldbusPortArchive();
        }

        /// <summary>
        /// Returns false as soon as one slave adapter resolves, through its project node and
        /// controller node, to a controller whose device identification is known to the device
        /// repository. Each adapter that fails a step sets the flag, and null adapters are ignored,
        /// so with no adapters at all the result is false. For example, if the first adapter's node
        /// is missing and the second resolves fully, the result is false.
        /// </summary>
        protected virtual bool AreConnectControllersUnknown(IDevice device)
        {
            bool flag = false;
            foreach (IConnection connection in device.Connections)
            {
                List<ISlaveAdapter> slaveAdapters = connection.Adapter.SlaveAdapters;
                if (slaveAdapters == null)
                {
                    continue;
                }

                foreach (ISlaveAdapter adapter in slaveAdapters)
                {
                    if (adapter == null)
                    {
                        continue;
                    }

                    IPSNode slaveNode = ProjectStructureHelper.FindNode(adapter.SlaveNodeGuid);
                    if (slaveNode == null)
                    {
                        flag = true;
                        continue;
                    }

                    IPSNode controllerNode = ProjectStructureHelper.GetControllerNode(slaveNode);
                    if (controllerNode == null)
                    {
                        flag = true;
                        continue;
                    }

                    IDeviceObject5 objectController = DeviceObjectHelper.GetDeviceObject(controllerNode) as IDeviceObject5;
                    //For some device, like BDAM, its DO has no DDF
                    if (objectController == null || objectController.DeviceIdentificationNoSimulation == null)
                    {
                        flag = true;
                        continue;
                    }

                    IDiaDeviceProperty deviceProperty;
                    if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(objectController.DeviceIdentificationNoSimulation, out deviceProperty))
                    {
                        flag = true;
                        continue;
                    }

                    return false;
                }
            }
            return flag;
        }
        #endregion
    }
}
