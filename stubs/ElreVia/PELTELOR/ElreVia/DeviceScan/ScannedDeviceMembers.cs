// Stand-in of the host (IDE core) type ScannedDeviceMembers: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// Members of a scanned device that the EtherCAT scan's patch (075) uses, as extension members so that the implementers of
    /// IScannedDevice need not add them; they read and write the fields of the host's <see cref="ScannedDevice"/>.
    /// </summary>
    public static class ScannedDeviceMembers
    {
        extension(IScannedDevice device)
        {
            /// <summary>The name of its device type (what the scanner reports, or its description's name).</summary>
            public string DeviceTypeName
            {
                get { return ((ScannedDevice)device).DeviceType; }
                set { ((ScannedDevice)device).DeviceType = value; }
            }

            /// <summary>The device type number.</summary>
            public int DeviceType
            {
                get { return ((ScannedDevice)device).iDeviceType; }
                set { ((ScannedDevice)device).iDeviceType = value; }
            }

            public uint VendorId
            {
                get { return ((ScannedDevice)device).uiVendorId; }
            }

            public uint ProductID
            {
                get { return ((ScannedDevice)device).uiProductId; }
            }

            public uint Revision
            {
                get { return ((ScannedDevice)device).uiRevision; }
            }

            /// <summary>The identification of the description that fits it (053 compares it); null when none does.</summary>
            public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DevIdentification
            {
                get { return ((ScannedDevice)device).devIdent; }
            }

            /// <summary>The description that fits it; null when none does.</summary>
            public IDeviceDescription2 DevDesc
            {
                get { return ((ScannedDevice)device).devsdesc; }
            }

            public bool DeviceError
            {
                get { return ((ScannedDevice)device).bDeviceError; }
                set { ((ScannedDevice)device).bDeviceError = value; }
            }

            /// <summary>The number of devices below it.</summary>
            public int SubDeviceCount
            {
                get { return ((ScannedDevice)device).subDevices.Count; }
            }

            /// <summary>Adds the descriptions it does not have yet to those that fit it; the first becomes its description when it has none.</summary>
            public void AddMultiDevDesc(IList<IDeviceDescription> descriptions)
            {
                var scanned = (ScannedDevice)device;
                IList<IDeviceDescription> all = scanned.MultiDevDesc.DeviceDescriptions.Cast<IDeviceDescription>()
                    .Concat(descriptions.Where(d => !scanned.MultiDevDesc.DeviceDescriptions.Contains(d as IDeviceDescription2))).ToList();
                IDeviceDescription2 current = scanned.devsdesc;
                scanned.SetDeviceDescriptions(all);
                if (current != null)
                    scanned.devsdesc = current;
            }

            /// <summary>The text as an IEC identifier (see <see cref="DeviceScanner.BuildIecIdentifier"/>).</summary>
            public string BuildIecIdentifier(string stText)
            {
                return DeviceScanner.BuildIecIdentifier(stText);
            }
        }
    }
}
