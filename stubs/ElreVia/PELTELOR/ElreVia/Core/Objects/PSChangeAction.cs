// Stand-in of the host (IDE core) type PSChangeAction: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public enum PSChangeAction
    {
        Add,
        Remove,
        Rename,
        Move,
        Modify,
        /// <summary>The other spelling of Modify used by some callers (the same value).</summary>
        Modified = Modify
    }
}
