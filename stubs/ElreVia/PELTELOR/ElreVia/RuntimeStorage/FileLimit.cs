// Stand-in of the host (IDE core) type FileLimit: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>How a storage file on the controller is limited.</summary>
    public enum FileLimit
    {
        NoLimit,
        CountRecords,
        MaximumStorage
    }
}
