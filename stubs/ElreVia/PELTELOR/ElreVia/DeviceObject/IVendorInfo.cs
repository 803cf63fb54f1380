// Stand-in of the host (IDE core) type IVendorInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Name and addresses of a device vendor. Implemented by part 176.</summary>
    public interface IVendorInfo
    {
        string Name { get; }

        string[] Addresses { get; }

        string[] Phones { get; }

        string[] Faxes { get; }

        string[] MailAddresses { get; }

        string[] WebAddresses { get; }
    }
}
