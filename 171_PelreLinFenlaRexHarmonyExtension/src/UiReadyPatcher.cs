using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.IECTextEditorPatch
{
    /// <summary>
    /// An implementation of the <see cref="IDIAPatcher"/> interface that applies the configured Harmony patches
    /// after the complete UI has been loaded, i.e. after the <see cref="EventId.UiReady"/> event has been raised.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{AFD36E43-70D1-4F5A-BF4E-95061B4B1D8E}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UiReadyPatcher"/> class.
        /// </summary>
        public UiReadyPatcher() : base(EventId.UiReady)
        {
        }
    }
}
