using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.SourcePositionToolPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{B2A3F6BB-0844-4D47-95E2-FA9052BE579C}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        /// <summary>
        /// The base class is given ViewOpened, so this patcher reacts when documents are
        /// opened.
        /// </summary>
        public UiReadyPatcher() : base(EventId.ViewOpened)
        {
        }
    }
}
