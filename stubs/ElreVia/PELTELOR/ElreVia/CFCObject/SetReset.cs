// Stand-in of the host (IDE core) type SetReset: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>How an output pin of a CFC box assigns its value: plainly, or as set / reset.</summary>
    public enum SetReset
    {
        None,
        Set,
        Reset
    }
}
