// Stand-in of the host (IDE core) type GUIHidingFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where a symbol marked as hidden is left out (combinable).</summary>
    [Flags]
    public enum GUIHidingFlags
    {
        None = 0,
        /// <summary>Hidden in every online view.</summary>
        OnlineAll = 0x1,
        /// <summary>Hidden in the views that list symbols (cross references, input assistant, ...).</summary>
        OnlineViewAll = 0x2,
        // Names the input assistant (179) uses (added for this build).
        A_General = 0x4,
        ImplAttributeHidden = 0x8,
        InputAssistant = 0x10,
        MetaLevel = 0x20,
        ModifierFinal = 0x40,
        UsageHidden = 0x80,
        HideNodeInChildrenTreeIfVariableHidden = 0x100,
        // Names 141 uses (added for this build): the library documentation, the generated signature view.
        Documentation = 0x200,
        GEN_SIGNATURE = 0x400,
        All = -1,
        // The name 219 uses (added for this build): every flag named above.
        AllKnownFlags = 0x7FF
    }
}
