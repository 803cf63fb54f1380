// Stand-in of the host (IDE core) type StorageSizeUnit: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>The unit of a storage file's maximum size.</summary>
    [Core.Components.TypeGuid("{DB056A27-E6A0-4829-8125-7D17200B28DF}")]
    public enum StorageSizeUnit
    {
        Byte,
        KByte,
        MByte,
        GByte
    }
}
