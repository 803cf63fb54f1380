// Stand-in of the host (IDE core) type BuildProperty: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's build property of an object (created by its type guid): whether the object is left out of the
    /// build and whether it is linked always. The stand-in's language model builds every object, so only the
    /// values are kept.
    /// </summary>
    [TypeGuid("{24568A24-C491-472c-A21F-EE5D33859FAB}")]
    public class BuildProperty : GenericObject2, IBuildProperty3
    {
        [DefaultSerialization("ExcludeFromBuild")]
        public bool ExcludeFromBuildLocal { get; set; }

        public bool ExcludeFromBuild
        {
            get { return ExcludeFromBuildLocal; }
        }

        [DefaultSerialization("LinkAlways")]
        public bool LinkAlways { get; set; }
    }
}
