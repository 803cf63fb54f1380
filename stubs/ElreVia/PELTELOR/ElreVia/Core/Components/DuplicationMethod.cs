// Stand-in of the host (IDE core) type DuplicationMethod: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>How a stored member is taken over when its object is duplicated.</summary>
    public enum DuplicationMethod
    {
        Default,
        Shallow,
        Skip
    }
}
