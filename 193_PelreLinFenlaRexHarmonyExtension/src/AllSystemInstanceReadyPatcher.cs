using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.MainformCaptionPatch
{
    using HarmonyHub.Itf;

    /// <summary>
    /// Registers the Harmony patch for this extension
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{F9548BF7-15EE-49D9-AD12-5696781CFF97}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllSystemInstanceReadyPatcher"/> class.
        /// </summary>
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesAvailable)
        { }
    }
}
