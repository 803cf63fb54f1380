// Stand-in of the host (IDE core) type IHiddenObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Marks an object type that the user does not see (e.g. the library manager's visu manager).</summary>
    public interface IHiddenObject
    {
    }
}
