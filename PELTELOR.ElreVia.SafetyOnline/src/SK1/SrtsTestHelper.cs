// The safety online plug-in's own code that was not shipped with the part, written for this build.
namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>The plug-in's test hook: a module test registers its data manipulation manager here.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class SrtsTestHelper
    {
        /// <summary>The registered manager, or null outside a module test.</summary>
        internal static DataManipulationMgr DataManipulationManager { get; set; }

        /// <summary>What a module test hands in.</summary>
        [ConditionalActivateMessages("AP.Safety")]
        internal class DataManipulationMgr
        {
            /// <summary>The module test's object, e.g. the DialogResult that replaces a dialog's.</summary>
            internal object ModulTestObject { get; set; }
        }
    }
}
