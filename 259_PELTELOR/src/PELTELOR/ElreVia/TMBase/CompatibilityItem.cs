/*
 * Wraps one version-compatibility handling value together with a readable label. The value is
 * fixed at construction, and ToString turns it into fixed English text, with one label for each of
 * the six enum members.
 */
namespace PELTELOR.ElreVia.TMBase
{
    internal class CompatibilityItem
    {
        private readonly LoadProjectModelBase.HandlingOfVersionCompatibility _compatibility;

        public CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility compatibility) {
            _compatibility = compatibility;
        }

        /// <summary>
        /// Returns the wrapped value unchanged, so code holding an item can get back the enum
        /// member behind its label.
        /// </summary>
        public LoadProjectModelBase.HandlingOfVersionCompatibility Compatibility => _compatibility;

        public override string ToString()
        {
            switch (_compatibility)
            {
                case LoadProjectModelBase.HandlingOfVersionCompatibility.ShowDialog:
                    return "Show version compatibility manager dialog";
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateNothing:
                    return "Update nothing - don't show version compatibility manager dialog";
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateAll:
                    return "Update all - Compiler version, all libraries and the visualisation profile";
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateCompiler:
                    return "Update compiler version only";
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateLibraries:
                    return "Update libraries only";
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateVisualisation:
                    return "Update visualisation profile only";
                // Reached only by values outside the six defined members, for example
                // (HandlingOfVersionCompatibility)7, which an integer cast can produce.
                default:
                    return " - Unknown - ";
            }
        }
    }
}
