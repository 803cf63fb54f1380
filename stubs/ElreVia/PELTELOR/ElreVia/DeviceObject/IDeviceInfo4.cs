// Stand-in of the host (IDE core) type IDeviceInfo4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device information; implemented by part 176.</summary>
    public interface IDeviceInfo4 : IDeviceInfo3
    {
        /// <summary>The further files of the description by key (e.g. a slave's native description file).</summary>
        IRepositoryFileReferenceCollection AdditionalFiles { get; }
    }
}
