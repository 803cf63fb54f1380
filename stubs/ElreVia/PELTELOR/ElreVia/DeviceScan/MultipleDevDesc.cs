// Stand-in of the host (IDE core) type MultipleDevDesc: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>The device descriptions that fit one scanned device (when more than one does, the user picks one in the dialog).</summary>
    public class MultipleDevDesc
    {
        public MultipleDevDesc(IEnumerable<IDeviceDescription> descriptions)
        {
            DeviceDescriptions = new List<IDeviceDescription2>(System.Linq.Enumerable.OfType<IDeviceDescription2>(descriptions));
        }

        public IList<IDeviceDescription2> DeviceDescriptions { get; }

        /// <summary>The description picked (the first by default).</summary>
        public int SelectedIndex { get; set; }

        public void ClearDevDescs()
        {
            DeviceDescriptions.Clear();
            SelectedIndex = 0;
        }

        /// <summary>Adds the descriptions (those that are no IDeviceDescription2 are passed over).</summary>
        public void AddDevdescRange(IEnumerable<IDeviceDescription> descriptions)
        {
            foreach (IDeviceDescription2 description in System.Linq.Enumerable.OfType<IDeviceDescription2>(descriptions))
                DeviceDescriptions.Add(description);
        }
    }
}
