// Missing vendor code (Waa.Devices.DeviceData), written for this build from its callers (166's project-constraints
// verifier); not the vendor's own file. Compiled into 166_Hadron.
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace Waa.Devices.DeviceData
{
    /// <summary>A device of a configuration: the device object and its place in the configuration.</summary>
    public class DeviceDataBase
    {
        public DeviceDataBase(Configuration configuration, IDeviceObject device)
        {
            Configuration = configuration;
            Device = device;
        }

        public Configuration Configuration { get; }

        public IDeviceObject Device { get; }

        public Guid DeviceGuid => Device.MetaObject.ObjectGuid;

        /// <summary>The categories of the device's description (none when it has no description).</summary>
        public int[] Categories => Device.DeviceInfo?.Categories ?? new int[0];

        public bool IsOfCategory(int category) => Categories.Contains(category);
    }
}
