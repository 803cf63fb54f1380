// Stand-in of the host (IDE core) type ScannedDevice: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// A device of the scan dialog: found by a scan, or read from the project (then <see cref="guidConfig"/> is its object),
    /// with the devices below it, its device description and the values of the dialog's further columns.
    /// </summary>
    public class ScannedDevice : IScannedDevice2
    {
        public string DeviceName;

        /// <summary>The id of its device description.</summary>
        public string DeviceID;

        /// <summary>The name of its device type (of its description, or what the scanner reports).</summary>
        public string DeviceType;

        /// <summary>The device type number (of the description's identification).</summary>
        public int iDeviceType;

        public int iIndex;

        public int iExplicitConnectorID = -1;

        public int iExplicitIndex = -1;

        public int iSlotnumber = -1;

        public uint uiVendorId;

        public uint uiProductId;

        public uint uiRevision;

        /// <summary>The module type of the connector it hangs on.</summary>
        public int uiModuleType;

        /// <summary>The project object it stands for; empty for a device that is only on the network.</summary>
        public Guid guidConfig;

        /// <summary>Whether the scanned device equals the device in the project.</summary>
        public bool bDeviceIsEqual;

        public bool bDeviceError;

        /// <summary>Whether the dialog marks the differences to the project.</summary>
        public bool bShowDifferencesActive;

        public LList<ScannedDevice> subDevices = new LList<ScannedDevice>();

        /// <summary>The device description that fits it; null when none is installed.</summary>
        public IDeviceDescription2 devsdesc;

        /// <summary>The scanned device this one was copied from (the dialog's lists hold copies); itself for an original.</summary>
        public ScannedDevice OriginDevices;

        public ScannedDevice()
        {
            OriginDevices = this;
        }

        /// <summary>The values of the dialog's further columns; null when it has none.</summary>
        public List<DeviceScanAdditionalParameters> AdditionalParams { get; set; }

        /// <summary>What the dialog keeps about each further value (edited or not).</summary>
        public Dictionary<DeviceScanAdditionalParameters, DeviceScanAdditionalInfo> AdditionalInfo { get; } = new Dictionary<DeviceScanAdditionalParameters, DeviceScanAdditionalInfo>();

        /// <summary>The descriptions that fit it (none while it has no description).</summary>
        internal MultipleDevDesc MultiDevDesc { get; set; } = new MultipleDevDesc(new IDeviceDescription[0]);

        /// <summary>The identification of its description.</summary>
        internal IDeviceIdentification devIdent
        {
            get { return devsdesc?.DeviceIdentification; }
        }

        /// <summary>How many descriptions fit it.</summary>
        public int DevDescCount
        {
            get { return MultiDevDesc.DeviceDescriptions.Count; }
        }

        /// <summary>Sets the descriptions that fit it; with more than one the first is taken until the user picks another.</summary>
        public void SetDeviceDescriptions(IList<IDeviceDescription> descriptions)
        {
            MultiDevDesc = new MultipleDevDesc(descriptions ?? new IDeviceDescription[0]);
            devsdesc = descriptions != null && descriptions.Count > 0 ? descriptions[0] as IDeviceDescription2 : null;
        }

        /// <summary>Copies its values (not the devices below it) to another device; the copy remembers this one's original.</summary>
        public void CopyTo(ScannedDevice dest)
        {
            if (dest == null)
                throw new ArgumentNullException("dest");
            dest.DeviceName = DeviceName;
            dest.DeviceID = DeviceID;
            dest.DeviceType = DeviceType;
            dest.iDeviceType = iDeviceType;
            dest.iIndex = iIndex;
            dest.iExplicitConnectorID = iExplicitConnectorID;
            dest.iExplicitIndex = iExplicitIndex;
            dest.iSlotnumber = iSlotnumber;
            dest.uiVendorId = uiVendorId;
            dest.uiProductId = uiProductId;
            dest.uiRevision = uiRevision;
            dest.uiModuleType = uiModuleType;
            dest.guidConfig = guidConfig;
            dest.bDeviceIsEqual = bDeviceIsEqual;
            dest.bDeviceError = bDeviceError;
            dest.bShowDifferencesActive = bShowDifferencesActive;
            dest.devsdesc = devsdesc;
            dest.MultiDevDesc = MultiDevDesc;
            dest.AdditionalParams = AdditionalParams == null ? null : new List<DeviceScanAdditionalParameters>(AdditionalParams);
            dest.OriginDevices = OriginDevices;
        }

        string IScannedDevice.DeviceName
        {
            get { return DeviceName; }
            set { DeviceName = value; }
        }

        string IScannedDevice.DeviceID
        {
            get { return DeviceID; }
            set { DeviceID = value; }
        }

        public int Index
        {
            get { return iIndex; }
            set { iIndex = value; }
        }

        /// <summary>The id of the explicit connector (junction) it hangs on; -1 without one.</summary>
        public int ExplicitConnectorID
        {
            get { return iExplicitConnectorID; }
        }

        public void AddSubDevice(IScannedDevice device)
        {
            subDevices.Add((ScannedDevice)device);
        }

        public IList<IScannedDevice> SubDevices
        {
            get { return subDevices.Cast<IScannedDevice>().ToList(); }
        }

        public override string ToString()
        {
            return DeviceName ?? DeviceType ?? base.ToString();
        }
    }
}
