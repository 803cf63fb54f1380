/*
 * Registers a patcher with MEF under the IDIAPatcher contract; its only own code passes
 * EventId.UIReady to the DIAPatcher base constructor.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.SnippetResizePatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{B8368C97-5011-4195-BE8D-B57A49C5BFF4}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady) { }
    }
}
