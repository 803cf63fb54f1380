// Stand-in of the host (IDE core) type SetReset: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>How an output pin of a CFC box assigns its value: plainly, or as set / reset.</summary>
    [Core.Components.TypeGuid("{B7C08CA3-6D68-4BDE-8DC7-320FBEB0C3C6}")]
    public enum SetReset
    {
        None,
        Set,
        Reset
    }
}
