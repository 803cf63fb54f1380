// Stand-in of the host (IDE core) type AvailableHotkeysProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The hotkeys visual elements can use: the stand-in has none.</summary>
    [TypeGuid("{B2E9D4A7-1C65-4F38-8D02-6A7E3F1B9C54}")]
    public class AvailableHotkeysProvider : IAvailableHotkeysProvider
    {
    }
}
