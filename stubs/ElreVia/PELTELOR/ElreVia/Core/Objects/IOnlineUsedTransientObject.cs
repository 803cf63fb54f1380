// Stand-in of the host (IDE core) type IOnlineUsedTransientObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Marks an object whose changes matter to the online state of its application (a marker).</summary>
    public interface IOnlineUsedTransientObject
    {
    }
}
