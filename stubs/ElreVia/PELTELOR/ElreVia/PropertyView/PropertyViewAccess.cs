// Stand-in of the host (IDE core) type PropertyViewAccess: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>Whether a property can be changed in the view.</summary>
    public enum PropertyViewAccess
    {
        ReadOnly,
        ReadWrite
    }
}
