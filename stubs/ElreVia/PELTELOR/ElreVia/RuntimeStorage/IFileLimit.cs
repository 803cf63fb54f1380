// Stand-in of the host (IDE core) type IFileLimit: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>The limit of a storage file: its kind, the number (records, or size in the unit) and the unit.</summary>
    public interface IFileLimit
    {
        FileLimit Type { get; }

        ulong Value { get; }

        StorageSizeUnit Unit { get; }
    }
}
