// Stand-in of the host (IDE core) type ICountRecordsLimit: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>A storage file limited to a number of records (<see cref="FileLimit.CountRecords"/>).</summary>
    public interface ICountRecordsLimit : IFileLimit
    {
        /// <summary>The most records kept.</summary>
        ulong MaxRecords { get; set; }
    }
}
