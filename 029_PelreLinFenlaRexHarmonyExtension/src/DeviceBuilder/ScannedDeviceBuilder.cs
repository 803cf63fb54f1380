/*
 * Rebuilds a scanned device tree level by level into the form the comparison code expects. Each
 * level is sorted and filtered. Plain ScannedDevice entries are swapped for ScannedDeviceEx copies
 * with unique names, and each device is linked to its parent and renumbered. Devices get junction
 * children per explicit connector, empty slots are relabelled, and then the builder recurses into
 * sub-devices. The liNames list is shared across the whole recursion and grows as names are
 * generated, so later devices see names taken earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceBuilder
{
    public class ScannedDeviceBuilder
    {
        public ScannedDeviceBuilder(IScanControlEx scanControl)
        {
            ScanControl = scanControl;
        }

        private IScanControlEx ScanControl { get; }

        /// <summary>
        /// Returns a new list for the level and assigns it back to the parent's subDevices during
        /// recursion. Devices rejected by IsTarget are dropped together with their subtrees.
        /// </summary>
        public LList<ScannedDevice> Rebuild(IList<ScannedDevice> devices, IList<string> liNames, ScannedDeviceEx parentDevice)
        {
            var newDevices = new LList<ScannedDevice>();

            try
            {
                foreach (var device in SortDevices(devices))
                {
                    if (IsTarget(device) is true)    
                    {
                        if (device is ScannedDevice originalDevice)
                        {
                            // A replaced device is also swapped into parentDevice.subDevices at
                            // its old position.
                            if (originalDevice is not ScannedDeviceEx)
                            {
                                originalDevice = ReplaceScannedDevice(liNames, parentDevice, originalDevice);
                            }

                            (originalDevice as ScannedDeviceEx).ParentScannedDevice = parentDevice;

                            // Set before Add, so indices come out as 0, 1, 2… in sorted order. For
                            // example, after sorting junction J, then A, then B, they become 0, 1
                            // and 2 whatever their old values were.
                            originalDevice.iIndex = newDevices.Count;
                            newDevices.Add(originalDevice);

                            // Junctions are created before recursion so they, and the devices
                            // moved under them, are rebuilt too.
                            CreateScannedJunctionEx(originalDevice);

                            UpdateEmptySlotDevice(originalDevice as ScannedDeviceEx);

                            if (originalDevice.subDevices.Count > 0)
                            {
                                // Replaces the sub-device list with its rebuilt, renumbered
                                // version.
                                originalDevice.subDevices = Rebuild(originalDevice.subDevices, liNames,
                                    originalDevice as ScannedDeviceEx);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                /* Can't get DevicesID: passed on, so that no shortened list stands for the level */
                throw;
            }

            return newDevices;
        }

        /// <summary>
        /// CopyToRecursive copies into a fresh ScannedDeviceEx, which then receives a name unique
        /// against liNames.
        /// </summary>
        private ScannedDevice ReplaceScannedDevice(IList<string> liNames, ScannedDeviceEx parentDevice,
            ScannedDevice originalDevice)
        {
            var newScannedDevice = new ScannedDeviceEx();
            originalDevice.CopyToRecursive(newScannedDevice, false);
            newScannedDevice.ParentScannedDevice = parentDevice;

            if (parentDevice != null)
            {
                ReplaceDevice(parentDevice.subDevices, originalDevice, newScannedDevice);
            }

            GenerateUniqueDeviceName(newScannedDevice, liNames);

            return newScannedDevice;
        }

        /// <summary>
        /// Finds the old entry by matching its iIndex against the original's Index and inserts the
        /// new device at the same position, keeping sibling order.
        /// </summary>
        private static void ReplaceDevice(LList<ScannedDevice> targetDeviceList, IScannedDevice originalDevice, ScannedDeviceEx newScannedDevice)
        {
            var oldScannedDeviceIndex = targetDeviceList.FindIndex(d => d.iIndex.Equals(originalDevice.Index));
            targetDeviceList.RemoveAt(oldScannedDeviceIndex);
            targetDeviceList.Insert(oldScannedDeviceIndex, newScannedDevice);
        }

        /// <summary>
        /// Once any ScannedDeviceEx is present, junctions sort first because false orders before
        /// true, and then devices sort by iIndex. For example, A(0), J(5), B(1) becomes J, A, B.
        /// </summary>
        private static LList<ScannedDevice> SortDevices(IList<ScannedDevice> devices)
        {
            if (!devices.All(d => d is not ScannedDeviceEx))
            {
                return devices.OrderBy(s => !(s is ScannedJunctionEx))
                    .ThenBy(s => s.iIndex)
                    .ToLList();
            }

            return devices.OrderBy(s => s.iIndex).ToLList();
        }

        /// <summary>
        /// Junctions and devices without an ID are always kept. Other devices are kept only if
        /// their type is in Constants.CompareDevTypes.
        /// </summary>
        private bool IsTarget(IScannedDevice scannedDevice)
        {
            if (scannedDevice is ScannedJunctionEx)
            {
                return true;
            }

            var identification = scannedDevice.GetDeviceId();
            if (identification == null)
            {
                return true;
            }

            return Constants.CompareDevTypes.Contains(identification.Type);
        }

        private void GenerateUniqueDeviceName(ScannedDevice scannedDevice, IList<string> liNames)
        {
            // Generate unique name.
            Utilities.CreateUniqueDeviceNameEx(scannedDevice, liNames);
            // A device with an error does not reserve its name, so other devices may still use it.
            if (scannedDevice.bDeviceError == false)
            {
                // 先将device加入ScanVisitor的liNames中，否则后面提取到的部分字符串与在扫描器找到的Device一样时候
                // 其他相同名字的Device会出现重名，这样后面会造成迁移一些配置选项选择放在一个已经迁移并建立好了的Device中
                liNames.Add(scannedDevice.DeviceName);
            }
        }


        /// <summary>
        /// Works through explicit connectors in ConnectorId order. For each one that has no
        /// junction sub-device yet, it adds a junction and moves every non-junction sibling with
        /// the same ExplicitConnectorID under it. Junctions themselves never receive nested
        /// junctions.
        /// </summary>
        private void CreateScannedJunctionEx(IScannedDevice scannedDevice)
        {
            if (scannedDevice is ScannedJunctionEx)
            {
                return;
            }
            // get all connector.
            foreach (var explicitConnector in GetConnectors(scannedDevice)
                .Where(c => c.IsExplicit)
                .OrderBy(c => c.ConnectorId))
            {
                // junction not exist then need add.
                if (!scannedDevice.GetSubDevices().Any(d => d is ScannedJunctionEx j && j.ConnectorID.Equals(explicitConnector.ConnectorId)))
                {
                    var scannedJunctionDevice = GenerateScannedJunctionDevice(scannedDevice, explicitConnector);
                    scannedDevice.AddSubDevice(scannedJunctionDevice);

                    // ToList takes a snapshot, so removing devices from subDevices in the loop
                    // below does not disturb the enumeration.
                    var senderIODeviceList = scannedDevice.GetSubDevices().ToList().FindAll(d =>
                        d is not ScannedJunctionEx &&
                        d.ExplicitConnectorID.Equals(scannedJunctionDevice.ExplicitConnectorID));

                    if (senderIODeviceList != null && senderIODeviceList.Any())
                    {
                        foreach (var senderIODevice in senderIODeviceList)
                        {
                            (scannedDevice as ScannedDevice).subDevices.Remove(senderIODevice as ScannedDevice);
                            scannedJunctionDevice.subDevices.Add(senderIODevice as ScannedDevice);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Only empty slots are changed. They lose their ID and get type 0, and their type text is
        /// set to the empty-slot name.
        /// </summary>
        private void UpdateEmptySlotDevice(ScannedDeviceEx scannedDevice)
        {
            if (!scannedDevice.IsEmptySlot())
            {
                return;
            }

            scannedDevice.DeviceName = Resource.EMPTY_SLOT_NAME;
            scannedDevice.DeviceID = string.Empty;
            scannedDevice.iDeviceType = 0;
            scannedDevice.DeviceType = scannedDevice.DeviceName;

            scannedDevice.IsEmptySlotWrapper = true;
        }

        /// <summary>
        /// Both connector ID fields come from the connector, so the existence check in
        /// CreateScannedJunctionEx finds this junction by ConnectorID on later passes. Returns null
        /// when no connector is given.
        /// </summary>
        protected virtual ScannedJunctionEx GenerateScannedJunctionDevice(IScannedDevice scannedDevice, IConnector explicitConnector)
        {
            if (explicitConnector == null)
            {
                return null;
            }

            var scannedJunction = new ScannedJunctionEx
            {
                DeviceName = explicitConnector.VisibleInterfaceName,
                DeviceType = string.Empty,
                iExplicitConnectorID = explicitConnector.ConnectorId,
                ConnectorID = explicitConnector.ConnectorId,
                ParentScannedDevice = scannedDevice as ScannedDeviceEx
            };

            return scannedJunction;
        }

        /// <summary>
        /// Only the first device description's connectors are used. With no descriptions the list
        /// is empty and no junctions are created.
        /// </summary>
        protected virtual IList<IConnector> GetConnectors(IScannedDevice itemData)
        {
            return itemData.GetMultiDeviceDesc().DeviceDescriptions.Any()
                ? itemData.GetMultiDeviceDesc().DeviceDescriptions[0]
                    .Connectors.Cast<IConnector>().ToList()
                : new List<IConnector>();
        }

    }
}
