// Stand-in of the host (IDE core) type ISubTypeCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A sub-category of a device in the device catalogue, below a type category (and maybe below another sub-category).</summary>
    public interface ISubTypeCategory
    {
        /// <summary>The name of the sub-category as the catalogue shows it.</summary>
        IStringRef SubCategory { get; }

        /// <summary>The type category the sub-category belongs to.</summary>
        string SubTypeCategory { get; }

        /// <summary>The sub-category above this one; empty when there is none.</summary>
        string ParentSubTypeCategory { get; }
    }
}
