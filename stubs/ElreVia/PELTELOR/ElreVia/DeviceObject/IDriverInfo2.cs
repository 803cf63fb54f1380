// Stand-in of the host (IDE core) type IDriverInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the driver information. (Members are added as parts need them.)</summary>
    public interface IDriverInfo2 : IDriverInfo
    {
        /// <summary>The application whose I/O the driver maps (Guid.Empty: none).</summary>
        System.Guid IoApplication { get; }
    }
}
