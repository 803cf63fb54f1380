// Stand-in of the host (IDE core) type FrameInformation: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The settings of a frame element: the visualizations it shows.</summary>
    [TypeGuid("{0D7B5E21-94A3-4C6F-8B1E-3F2A6C9D4E75}")]
    public class FrameInformation : GenericObject2, IFrameInformation
    {
        [DefaultSerialization("ContainedVisualizations")]
        public string[] ContainedVisualizations { get; set; } = new string[0];
    }
}
