/*
 * Wraps one LoadProjectModelBase.HandlingOfVersionCompatibility value, exposes it read-only
 * through Compatibility, and turns it into display text in ToString, which picks one resource
 * string for each of the six known values and a fallback string for anything else.
 */
namespace PELTELOR.ElreVia.TestDriverProjects
{
    class CompatibilityItem
    {
        #region member

        private readonly LoadProjectModelBase.HandlingOfVersionCompatibility _compatibility;

        #endregion

        public CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility compatibility)
        {
            _compatibility = compatibility;
        }

        public LoadProjectModelBase.HandlingOfVersionCompatibility Compatibility
        {
            get { return _compatibility; }
        }

        public override string ToString()
        {
            // Any value outside the six cases, for example an integer cast to the enum type, takes
            // the default branch and is shown as the Unknown string instead of throwing.
            switch (_compatibility)
            {
                case LoadProjectModelBase.HandlingOfVersionCompatibility.ShowDialog:
                    return Strings.VersionCompatibility_ShowDialog;
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateNothing:
                    return Strings.VersionCompatibility_UpdateNothing;
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateAll:
                    return Strings.VersionCompatibility_UpdateAll;
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateCompiler:
                    return Strings.VersionCompatibility_UpdateCompiler;
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateLibraries:
                    return Strings.VersionCompatibility_UpdateLibraries;
                case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateVisualisation:
                    return Strings.VersionCompatibility_UpdateVisualisation;
                default:
                    return Strings.VersionCompatibility_Unknown;
            }
        }
    }
}
