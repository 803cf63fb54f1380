// Stand-in of the host (IDE core) type ScanDeviceFromTarget: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// Scans the network below a device through its online device with the dialog's scanner (<see cref="Factory"/>). The devices of
    /// the last scan (<see cref="Devices"/>) and the connection are kept after <see cref="Disconnect"/>, for the next scan dialog.
    /// </summary>
    public class ScanDeviceFromTarget
    {
        static readonly ScanDeviceFromTarget s_instance = new ScanDeviceFromTarget();

        /// <summary>The online device scanned through (it was connected for the scan).</summary>
        object _dev;

        ScanDeviceFromTarget()
        {
        }

        public static ScanDeviceFromTarget Instance
        {
            get { return s_instance; }
        }

        /// <summary>The scanner used.</summary>
        public IDeviceScannerFactory Factory { get; set; }

        /// <summary>The devices found by the last scan.</summary>
        public LList<ScannedDevice> Devices { get; } = new LList<ScannedDevice>();

        /// <summary>
        /// Connects the root device's online device (if it is not yet) and has the scanner scan below it: the devices found, in the
        /// order found. Throws when there is no scanner. When the online layer refuses the connection the scanner scans without
        /// it: one that reaches the network its own way (as through a communication DTM) finds the devices, another one fails.
        /// </summary>
        public LList<ScannedDevice> ScanDevices(IDeviceObject rootDevice, int iType)
        {
            if (rootDevice == null)
                throw new ArgumentNullException("rootDevice");
            if (Factory == null)
                throw new InvalidOperationException("There is no scanner for this device.");
            IOnlineDevice device = PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.GetOnlineDevice(rootDevice.MetaObject.ObjectGuid);
            try
            {
                if (!device.IsConnected)
                    device.Connect();
                _dev = device;
            }
            catch (OnlineManagerException)
            {
                _dev = null;
            }
            Devices.Clear();
            List<ScannerDeviceItem> items = Factory.ScanForDevices(rootDevice) ?? new List<ScannerDeviceItem>();
            for (int i = 0; i < items.Count; i++)
                Devices.Add(CreateDevice(items[i], i));
            return new LList<ScannedDevice>(Devices);
        }

        /// <summary>A scanned device for what the scanner found: its type's id (from the scanner, else the item's), its values, its position.</summary>
        ScannedDevice CreateDevice(ScannerDeviceItem item, int nIndex)
        {
            var device = new ScannedDevice
            {
                iDeviceType = item.iDeviceType,
                DeviceType = item.DeviceType,
                DeviceName = string.IsNullOrEmpty(item.DeviceType) ? null : DeviceScanner.BuildIecIdentifier(item.DeviceType),
                uiVendorId = (uint)item.iVendorId,
                uiProductId = (uint)item.iProductID,
                iIndex = nIndex,
                bShowDifferencesActive = true,
                AdditionalParams = item.AdditionalParams == null ? new List<DeviceScanAdditionalParameters>() : new List<DeviceScanAdditionalParameters>(item.AdditionalParams),
            };
            // The scanner's id for the type; where it names none, the id the item has (as a scanner that found the description gives).
            string stDeviceId = Factory.GetDeviceType(item.iDeviceType, item.iVendorId, item.iProductID, 0, device.AdditionalParams);
            device.DeviceID = string.IsNullOrEmpty(stDeviceId) ? item.DeviceType : stDeviceId;
            return device;
        }

        /// <summary>Disconnects the online device scanned through; the devices found and the device stay known.</summary>
        public void Disconnect()
        {
            var device = _dev as IOnlineDevice;
            if (device != null && device.IsConnected)
                device.Disconnect();
        }
    }
}
