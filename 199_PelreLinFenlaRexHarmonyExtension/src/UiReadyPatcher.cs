using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch
{

    /// <summary>
    /// Exported through MEF so the patch hub finds and runs this patcher.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcherAttribute("{0258AE8F-FBFA-4E01-84D0-C22D05313D18}")]
    // ReSharper disable once UnusedType.Global
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        /// <summary>
        /// Applies the patches once all system instances (the projects among them) are available, so the dialog types are available.
        /// </summary>
        public UiReadyPatcher() : base(EventId.AllSystemInstancesAvailable)
        {
        }
    }
}
