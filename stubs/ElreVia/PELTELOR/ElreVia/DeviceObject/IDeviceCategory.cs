// Stand-in of the host (IDE core) type IDeviceCategory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A category of the device repository (catalogue). The repository finds the plug-in classes
    /// implementing it by their type guid; a category names its parent category by that guid.
    /// </summary>
    public interface IDeviceCategory
    {
        /// <summary>The category code that device descriptions name.</summary>
        int Category { get; }

        /// <summary>Type guid of the parent category; Guid.Empty at the top level.</summary>
        Guid ParentDeviceCategory { get; }

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }
    }
}
