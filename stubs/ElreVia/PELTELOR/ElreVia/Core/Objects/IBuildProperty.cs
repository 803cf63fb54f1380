// Stand-in of the host (IDE core) type IBuildProperty: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The build settings of an object.</summary>
    public interface IBuildProperty : IObjectProperty
    {
        /// <summary>The object is left out of the build (by itself or by a parent).</summary>
        bool ExcludeFromBuild { get; }
    }
}
