// Stand-in of the host (IDE core) type IDeviceFamily: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A family of devices of a vendor. Implemented by part 176.</summary>
    public interface IDeviceFamily
    {
        /// <summary>"VendorId:FamilyId" of the parent family, or null at the top.</summary>
        string ParentFamily { get; }

        int Family { get; }

        string Name { get; }

        string Description { get; }

        IDeviceFamily[] SubFamilies { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }
    }
}
