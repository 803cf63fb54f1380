// Stand-in of the host (IDE core) type IStorageSizeLimit: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>A storage file limited to a size (<see cref="FileLimit.MaximumStorage"/>).</summary>
    public interface IStorageSizeLimit : IFileLimit
    {
        /// <summary>The largest size, in <see cref="SizeUnit"/>.</summary>
        ulong MaxSize { get; set; }

        StorageSizeUnit SizeUnit { get; set; }
    }
}
