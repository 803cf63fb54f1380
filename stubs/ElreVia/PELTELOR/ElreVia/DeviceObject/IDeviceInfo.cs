// Stand-in of the host (IDE core) type IDeviceInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>What the device description says of the device. Implemented by part 176 (DeviceInfo, IDeviceInfo4): a member added here must be there too.</summary>
    public interface IDeviceInfo
    {
        string Name { get; }

        string Description { get; }

        string Vendor { get; }

        string OrderNumber { get; }

        /// <summary>The catalogue categories of the device.</summary>
        int[] Categories { get; }

        string[] Families { get; }

        /// <summary>Custom text of the description.</summary>
        string Custom { get; }
    }
}
