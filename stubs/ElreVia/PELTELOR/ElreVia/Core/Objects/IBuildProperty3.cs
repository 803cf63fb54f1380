// Stand-in of the host (IDE core) type IBuildProperty3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Build settings that tell the object's own exclusion apart.</summary>
    public interface IBuildProperty3 : IBuildProperty
    {
        /// <summary>The object itself is marked to be left out of the build.</summary>
        bool ExcludeFromBuildLocal { get; }

        /// <summary>The object is linked into the application even when nothing references it.</summary>
        bool LinkAlways { get; set; }
    }
}
