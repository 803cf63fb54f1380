using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.PDOAutoMappingPatch
{
    /// <summary>
    /// UI ready event/harmony patcher Impl.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{56F6DC19-A6EE-424D-A14A-D2004277CD14}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UiReadyPatcher" /> class.
        /// default member
        /// </summary>
        public UiReadyPatcher()
            : base(EventId.UIReady)
        {
        }
    }
}
