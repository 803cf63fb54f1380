/*
 * Archives a single IO device together with the port and bridge records that let its instance id
 * be restored. ConvertFrom stores the base device data. It then creates one port record with a new
 * random GUID, whose only bridge entry is the device's InstanceId, plus an IO bridge record that
 * carries the same InstanceId. Each record is added to the shared lists. ConvertTo<T> later looks
 * up the first IO bridge record for this archive, so the rebuilt device gets back the id it was
 * saved with.
 */
using PelreLin.FenlaRex.Core.Interface.Archive;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Devices;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store IODevice
    /// </summary>
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{A2111C6B-32AB-4297-A8E1-03CF85D0B7CB}")]
    internal class IODeviceArchive : DeviceArchive, IIODeviceArchive
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IODeviceArchive() { }

        /// <summary>
        /// Convert from IDevice to IIODeviceArchive
        /// </summary>
        /// <param name="device">IDevice to be converted from</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <returns>IIODeviceArchive instance</returns>
        public IIODeviceArchive ConvertFrom(IDevice device, 
            List<IPortArchive> portArchives, 
            List<IBridgeArchive> bridgeArchives)
        {
            try
            {
                // If the base conversion fails, null is returned before any port or bridge record
                // is added.
                if (ConvertFrom(device) == null)
                    return null;

                this.PortGuidList = new List<Guid>();
                // A new GUID on every call, so converting the same device twice produces two
                // different port records.
                Guid portGuid = Guid.NewGuid();
                PortGuidList.Add(portGuid);
                PortArchive portArchive = new PortArchive();
                portArchive.InstanceGuid = portGuid;
                portArchive.BridgeGuidList = new List<Guid>();
                // This link from the port to the device's InstanceId is the bridge GUID that
                // ConvertTo reads back as the device id.
                portArchive.BridgeGuidList.Add(device.InstanceId);
                if (!portArchives.Contains(portArchive))
                {
                    portArchives.Add(portArchive);
                }

                IOBridgeArchive slaveBridgeArchive = new IOBridgeArchive();
                slaveBridgeArchive.InstanceGuid = device.InstanceId;
                if (!bridgeArchives.Contains(slaveBridgeArchive))
                {
                    bridgeArchives.Add(slaveBridgeArchive);
                }

                return this;
            }
            catch
            {
                // Records added to the shared lists before the exception remain there.
                return null;
            }
        }

        /// <summary>
        /// Convert to instance of IDevice.
        /// </summary>
        /// <typeparam name="T">Type of IDevice</typeparam>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <returns>Instance of IDevice</returns>
        public new T ConvertTo<T>(List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives) where T : IDevice, new()
        {
            try
            {
                // The identification is rebuilt from the stored DeviceId; if anything here throws,
                // the catch returns default(T), which is null when T is a class.
                IDiaDeviceIdentification deviceId = DeviceId.ConvertTo();
                T device = new T();
                IBridgeArchive firstBridgeArchive = GetFirstBridgeArchive<IIOBridgeArchive>(portArchives, bridgeArchives);
                // Falls back to the archive's own InstanceGuid when no IO bridge record is found.
                Guid deviceInstanceGuid = firstBridgeArchive != null ? firstBridgeArchive.InstanceGuid : InstanceGuid;
                device.InstanceId = deviceInstanceGuid;
                device.Id = deviceId;
                device.Annotation = Annotation;
                device.DisplayName = DisplayName;

                return device;
            }
            catch
            {
                T device = default(T);
                return device;
            }
        }
    }

}
