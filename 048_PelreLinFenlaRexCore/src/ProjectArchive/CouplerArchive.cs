/*
 * Turns a coupler into archive records and back again. Saving runs the base container conversion
 * first, then archives each child device as an IODeviceArchive. It records the child's
 * InstanceGuid in DeviceGuidList and adds the record to the shared deviceArchives list; the child
 * conversions also append to the shared port and bridge lists. Loading rebuilds the coupler and
 * reads its rack position, rack label and parent controller from the project tree node of its
 * first slave bridge. It then rebuilds the children in DeviceGuidList order. Either direction
 * returns null on any exception.
 */
using PelreLin.FenlaRex.Core.Interface.Archive;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Linq;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store Coupler data of project archive.
    /// </summary>
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{7AEFE8DD-C2A0-434E-BD88-81D36878D76F}")]
    internal class CouplerArchive : DeviceContainerArchive, ICouplerArchive
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CouplerArchive()
        {
        }

        /// <summary>
        /// Convert from ICoupler to ICouplerArchive
        /// </summary>
        /// <param name="coupler">The ICoupler need to parse</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <param name="deviceArchives">List of all device archive.</param>
        /// <returns>The ICouplerArchive instance.</returns>
        public ICouplerArchive ConvertFrom(ICoupler coupler, 
            List<IPortArchive> portArchives, 
            List<IBridgeArchive> bridgeArchives, 
            List<IDeviceArchive> deviceArchives)
        {
            // A null coupler yields null before anything is written into the shared lists.
            if (coupler == null)
                return null;

            // The base conversion must succeed first; when it returns null, no child device is
            // archived.
            if (ConvertFrom(coupler, portArchives, bridgeArchives) == null)
                return null;

            try
            {
                // With no device collection, DeviceGuidList is left as the base conversion set it.
                if (coupler.Devices == null)
                    return this;

                // Rebuilt here so its order matches the coupler's Devices order, which ConvertTo
                // later uses to number child positions.
                DeviceGuidList = new List<Guid>();
                foreach (IDevice d in coupler.Devices)
                {
                    // Each child conversion also appends a port record and an IO bridge record to
                    // the shared lists; a null result leaves the child out of DeviceGuidList.
                    IIODeviceArchive da = new IODeviceArchive().ConvertFrom(d, portArchives, bridgeArchives);
                    if (da != null)
                    {
                        DeviceGuidList.Add(da.InstanceGuid);
                        // The GUID is recorded even when an equal record is already in the shared
                        // list, so the coupler still lists the child while the list keeps a single
                        // copy.
                        if (!deviceArchives.Contains(da))
                        {
                            deviceArchives.Add(da);
                        }
                    }
                }
                return this;
            }
            catch
            {
                // Records appended to the shared lists before the exception stay there.
                return null;
            }
        }

        /// <summary>
        /// Convert to Device instance.
        /// </summary>
        /// <param name="deviceArchives">List of all device archive.</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <param name="fieldbusArchives">List of all fieldbus archive.</param>
        /// <returns>created device object.</returns>
        public override IDevice ConvertTo(List<IDeviceArchive> deviceArchives, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives)
        {
            try
            {
                CouplerBase device = ConvertTo<CouplerBase>(portArchives, bridgeArchives, fieldbusArchives);

                if (device == null)
                    return null;

                // A coupler whose product type is Unknown is not rebuilt.
                if(device.Id.ProductType == ProductType.Unknown)
                    return null;

                // Stays 0 when no slave bridge record is found for this archive.
                device.RackPosition = 0;
                IBridgeArchive firstBridgeArchive = GetFirstBridgeArchive<ISlaveBridgeArchive>(portArchives, bridgeArchives);
                if (firstBridgeArchive != null)
                {
                    // The slave bridge record's GUID is looked up as a project tree node; its
                    // parent node's name becomes RackLabel, or empty when the node or its parent
                    // is missing.
                    IPSNode busSlaveNode = ProjectStructureHelper.FindNode(firstBridgeArchive.InstanceGuid);
                    device.RackPosition = Utility.GetRackPosition(busSlaveNode);

                    device.RackLabel = busSlaveNode != null && busSlaveNode.ParentNode != null ? busSlaveNode.ParentNode.GetName() : string.Empty;

                    IPSNode controllerNode = ProjectStructureHelper.GetControllerNode(busSlaveNode);
                    if(controllerNode != null)
                    {
                        device.ParentId = controllerNode.ObjectGuid;
                    }
                }


                // Child positions are 1-based and follow DeviceGuidList: GUIDs A, B, C become
                // positions 1, 2, 3, and a child with no archive still takes its slot.
                int position = 1;
                foreach (var ioInstanceGuid in DeviceGuidList)
                {
                    // A record with a matching GUID that is not an IIODeviceArchive also becomes
                    // null here and is handled as missing.
                    var idArchive = deviceArchives.Find((IDeviceArchive devcieArchive) => {
                        return devcieArchive.InstanceGuid == ioInstanceGuid;
                    }) as IIODeviceArchive;

                    IDevice deviceArchive = null;

                    if (idArchive == null)
                    {
                        // The placeholder keeps the missing child's GUID, so its position and
                        // parent link are still set below.
                        deviceArchive = MakeUnknownDevice(ioInstanceGuid);
                    }
                    else
                    {
                        deviceArchive = idArchive.ConvertTo<DeviceBase>(portArchives, bridgeArchives);
                    }

                    // Children take this archive's InstanceGuid as their parent id.
                    deviceArchive.ParentId = InstanceGuid;
                    deviceArchive.Position = position++;
                    device.Devices.Add(deviceArchive);
                }

                // Only RIO couplers take their bus type from the first original port; with no
                // ports BusType is left unchanged.
                if (device.Id.ProductType == ProductType.RIO)
                {
                    var ports = device.OriginalPorts;
                    if (ports.Any())
                    {
                        device.BusType = ports.First().Fieldbus;
                    }
                }

                // This check is overridable; CouplerCopyArchive returns false so couplers with
                // unknown controllers are still accepted.
                if (AreConnectControllersUnknown(device))
                    return null;

                return device;
            }
            catch
            {
                return null;
            }
        }

    }

}
