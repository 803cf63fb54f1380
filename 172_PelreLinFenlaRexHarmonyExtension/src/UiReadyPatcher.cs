/*
 * Exported through MEF as an IDIAPatcher with its own identifier, and passes EventId.UIReady to
 * its base constructor.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    [Export( typeof( IDIAPatcher ) )]
    [DiaPatcher( "{B23B252F-A587-4850-A27F-A0F790569BDC}" )]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady)
        {
        }
    }
}
