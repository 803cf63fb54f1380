// Stand-in of the host (IDE core) type IVendorDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The description of a device vendor (its info and device families). Implemented by part 176.</summary>
    public interface IVendorDescription
    {
        int VendorId { get; }

        string Version { get; }

        IVendorInfo VendorInfo { get; }

        IDeviceFamily[] Families { get; }

        /// <summary>The family with the id, searched in the sub-families too; null when none.</summary>
        IDeviceFamily GetFamily(int nFamilyId);
    }
}
