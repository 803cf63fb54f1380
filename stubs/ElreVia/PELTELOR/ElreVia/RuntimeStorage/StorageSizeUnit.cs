// Stand-in of the host (IDE core) type StorageSizeUnit: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>The unit of a storage file's maximum size.</summary>
    public enum StorageSizeUnit
    {
        Byte,
        KByte,
        MByte,
        GByte
    }
}
