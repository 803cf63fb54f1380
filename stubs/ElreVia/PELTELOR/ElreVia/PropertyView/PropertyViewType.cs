// Stand-in of the host (IDE core) type PropertyViewType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>How the value of a property is shown and edited.</summary>
    public enum PropertyViewType
    {
        String,
        Integer,
        Double,
        Boolean,
        Enum,
        Object
    }
}
