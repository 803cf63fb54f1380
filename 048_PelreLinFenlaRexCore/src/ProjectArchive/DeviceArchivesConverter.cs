/*
 * Converts between live devices and flat archive lists in both directions. ConvertFrom chooses an
 * archive kind for each device by the interface it implements. It passes the shared port and
 * bridge lists to that archive's ConvertFrom, and controller, coupler and NIO archives also
 * receive the device archive list. ConvertTo rebuilds each device from its archive and updates its
 * ports from the device repository. It then renumbers couplers within each parent and bus type by
 * rack position. The Create methods are virtual so a subclass can produce other archive kinds.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Devices.Modules.NoPower;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    public class DeviceArchivesConverter : IDeviceArchivesConverter
    {
        public void ConvertFrom(List<IDevice> devices,
            out List<IDeviceArchive> deviceArchives,
            out List<IBridgeArchive> bridgeArchives,
            out List<IPortArchive> portArchives)
        {
            // The three output lists are always created, so callers get empty lists rather than
            // null when devices is null.
            deviceArchives = new List<IDeviceArchive>();
            bridgeArchives = new List<IBridgeArchive>();
            portArchives = new List<IPortArchive>();

            if (devices == null)
            {
                return;
            }


            foreach (var device in devices)
            {
                IDeviceArchive deviceArchive = null;
                // The checks run in order and the first match wins, so a device that is both an
                // IController and an ICoupler gets a controller archive.
                if (device is IController)
                {
                    deviceArchive = new ControllerArchive()
                        .ConvertFrom(device as IController, portArchives, bridgeArchives, deviceArchives);
                }
                else if (device is ICoupler)
                {
                    deviceArchive = CreateCouplerArchive()
                        .ConvertFrom(device as ICoupler, portArchives, bridgeArchives, deviceArchives);
                }
                else if (device is INIODevice)
                {
                    deviceArchive = CreateNIOArchive()
                        .ConvertFrom(device as INIODevice, portArchives, bridgeArchives, deviceArchives);
                }
                else if (device is IFunctionCard)
                {
                    // Function card and slave archives receive only the port and bridge lists, not
                    // the device archive list.
                    deviceArchive = CreateFuncCardArchive()
                        .ConvertFrom(device as IFunctionCard, portArchives, bridgeArchives);
                }
                else
                {
                    deviceArchive = CreateSlaveArchive()
                        .ConvertFrom(device, portArchives, bridgeArchives);
                }

                // Null results are skipped. Some converters above receive deviceArchives, so the
                // list may already hold this archive, and Contains keeps it from being added
                // twice.
                if (deviceArchive != null && !deviceArchives.Contains(deviceArchive))
                {
                    deviceArchives.Add(deviceArchive);
                }
            }
        }

        public List<IDevice> ConvertTo(List<IDeviceArchive> deviceArchives,
            List<IPortArchive> portArchives,
            List<IBridgeArchive> bridgeArchives,
            List<IFieldbusArchive> fieldbusArchives)
        {
            var list = new List<IDevice>();

            if (deviceArchives == null)
            {
                return list;
            }

            // Nested map from parent id to bus type to couplers keyed by rack position, filled
            // during the loop and renumbered at the end.
            var sortedCouplerList = new Dictionary<Guid, Dictionary<FBusType, SortedList<int, ICoupler>>>();

            foreach (var deviceArchive in deviceArchives)
            {
                // Archives with no DeviceId are skipped, as are archives whose conversion returns
                // null below.
                if (deviceArchive == null || deviceArchive.DeviceId == null)
                {
                    continue;
                }

                // Each archive gets all four lists so it can resolve the ports, bridges and
                // fieldbuses it refers to.
                var device = deviceArchive.ConvertTo(deviceArchives, portArchives, bridgeArchives, fieldbusArchives);
                if (device == null)
                {
                    continue;
                }

                IDiaDeviceProperty deviceProperty;
                // Ports are changed only when the repository has properties for this device id;
                // otherwise they are kept as restored.
                if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(device.Id, out deviceProperty))
                {
                    foreach (var port in device.OriginalPorts)
                    {
                        // Matches by PortId; a port with no repository entry keeps its restored
                        // IsBuiltin and OverlapPort.
                        var portProperty =
                            deviceProperty.PortList.Find(p => p.PortId == port.PortId);
                        if (portProperty != null)
                        {
                            port.IsBuiltin = portProperty.IsBuiltin;
                            port.OverlapPort = portProperty.OverlapPort;
                            // The overlap port is given the same connection as the port it
                            // overlaps.
                            if (port.OverlapPort != null)
                            {
                                port.OverlapPort.Connection = port.Connection;
                            }
                        }

                        // Drops a connection the device cannot serve. Example: if the connection's
                        // fieldbus type is X but GetPort(PortId, X) returns null, the port and its
                        // overlap port are both disconnected.
                        if (port.Connection != null && device.GetPort(port.PortId, port.Connection.FieldbusType) == null)
                        {
                            port.Connection = null;
                            if (port.OverlapPort != null)
                            {
                                port.OverlapPort.Connection = null;
                            }
                        }
                    }
                }

                list.Add(device);

                // Only couplers are recorded; other devices return from the helper at once.
                AddCouplerToSortedList(device, sortedCouplerList);
            }

            // Runs after the loop so every restored coupler is counted before positions are
            // assigned.
            UpdateCouplerRackPosition(sortedCouplerList);

            return list;
        }

        /// <summary>
        /// Factory hooks; DeviceCopyArchivesConverter overrides the coupler, slave and NIO ones.
        /// </summary>
        protected virtual ICouplerArchive CreateCouplerArchive()
        {
            return new CouplerArchive();
        }

        protected virtual ISlaveArchive CreateSlaveArchive()
        {
            return new SlaveArchive();
        }

        protected virtual INIODeviceArchive CreateNIOArchive()
        {
            return new NIODeviceArchive();
        }

        protected virtual IFuncCardDeviceArchive CreateFuncCardArchive()
        {
            return new FuncCardDeviceArchive();
        }

        private void AddCouplerToSortedList(
            IDevice device,
            Dictionary<Guid, Dictionary<FBusType, SortedList<int, ICoupler>>> sortedCouplerList)
        {
            if (!(device is ICoupler))
            {
                return;
            }

            var coupler = device as ICoupler;

            Dictionary<FBusType, SortedList<int, ICoupler>> busCouplerList;
            // The first coupler under a parent creates both nested levels and returns.
            if (!sortedCouplerList.TryGetValue(device.ParentId, out busCouplerList))
            {
                var couplerList = new SortedList<int, ICoupler>();
                couplerList.Add(coupler.RackPosition, coupler);
                busCouplerList = new Dictionary<FBusType, SortedList<int, ICoupler>>();
                busCouplerList.Add(coupler.BusType, couplerList);
                sortedCouplerList.Add(device.ParentId, busCouplerList);
                return;
            }

            SortedList<int,ICoupler> couplers;
            if (!busCouplerList.TryGetValue(coupler.BusType, out couplers))
            {
                couplers = new SortedList<int, ICoupler>();
                couplers.Add(coupler.RackPosition, coupler);
                busCouplerList.Add(coupler.BusType, couplers);
                return;
            }

            // When a rack position is already taken, the later coupler is not recorded, so it is
            // not renumbered.
            if (!couplers.ContainsKey(coupler.RackPosition))
            {
                couplers.Add(coupler.RackPosition, coupler);
            }
        }

        private void UpdateCouplerRackPosition(
            Dictionary<Guid, Dictionary<FBusType, SortedList<int, ICoupler>>> sortedCouplerList)
        {
            if (sortedCouplerList == null)
            {
                return;
            }

            foreach (var busCouplerList in sortedCouplerList.Values)
            {
                foreach (var couplerList in busCouplerList.Values)
                {
                    // Numbering restarts at 1 for each parent and bus type, in ascending rack
                    // position. Example: rack positions 3, 7 and 12 become Position 1, 2 and 3.
                    int position = 1;
                    foreach (var coupler in couplerList)
                    {
                        coupler.Value.Position = position++;
                    }
                }
            }
        }
    }
}
