/*
 * Calls WPFLibrary.App.InitApp each time an instance is constructed, and that call is its only
 * effect.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Utilities.Utilities
{
    [TypeGuid("{DDFBB185-8C4C-48CD-983A-C2F5A12753B5}")]
    [SystemInterface("ALDARIO.Combivis.Utilities.Utilities.WPFInitializer")]
    internal class WPFInitializer
    {
        public WPFInitializer()
        {
            WPFLibrary.App.InitApp();
        }
    }
}
