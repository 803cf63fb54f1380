using System;
using CodeBase;

namespace CodeBase
{
    /// <summary>
    /// Operation mode and call checking.
    /// </summary>
    public static class VersionCompatibilityManager
    {
        /// <summary>
        /// Set the application to deactivate all Auto-Updates. 
        /// This operation mode is typically used to report or analyze the compatibility status.
        /// </summary>
        public static void SetNoUpdatesMode()
        {
            // Passes a single flag value; SetVersionUpdateFlags still strips MPNewVisualisation
            // before it reaches the compatibility manager.
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.NoVersionUpdates);
        }

        /// <summary>
        /// Sets version update mode the regular way.
        /// </summary>
        [Obsolete("Use SetUpdateAll instead of this method.")]
        public static void SetRegularMode()
        {
            // Always throws, so any remaining caller fails at run time rather than silently
            // picking a mode.
            throw new InvalidOperationException("Use SetUpdateAll instead of this method.");
        }

        /// <summary>
        /// Version Update Mode "SetUpdateAll" without messages.
        /// </summary>
        public static void SetSilentUpdateAllMode()
        {
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.SetUpdateAllClearMSG);
        }

        /// <summary>
        /// Silent variant of the SP15 update mode; like the other Set methods it goes through
        /// SetVersionUpdateFlags, so MPNewVisualisation is cleared.
        /// </summary>
        public static void SetSilentSP15UpdateMode()
        {
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.SP15UpdateClearMSG);
        }

        /// <summary>
        /// Version Update Mode "Libraries" without messages. 
        /// </summary>
        public static void SetSilentUpdateLibrariesMode()
        {
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.SetUpdateLibraryClearMSG);
        }

        /// <summary>
        /// Version Update Mode "Compiler" without messages. 
        /// </summary>
        public static void SetSilentUpdateCompilerMode()
        {
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.SetUpdateCompilerClearMSG);
        }

        /// <summary>
        /// Version Update Mode "Visualisation" without messages.
        /// </summary>
        public static void SetSilentUpdateVisualisationMode()
        {
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.SetUpdateVisualisationClearMSG);
        }

        /// <summary>
        /// Version Update Mode "Visualisation Styles" without messages. 
        /// </summary>
        public static void SetSilentUpdateVisualisationStylesMode()
        {
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.SetUpdateVisualisationStylesClearMSG);
        }

        /// <summary>
        /// Sets the Version Update Mode to "UpdateAll" without the possibility
        /// to suppress Update messages.
        /// </summary>
        public static void SetUpdateAllMode()
        {
            // Unlike the silent modes this flag does not carry the ClearMSG variant, so update
            // messages are still shown.
            SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.SetUpdateAll);
        }

        /// <summary>
        /// Intended to be used at startup of the application. 
        /// Checks if the system must be updated.
        /// </summary>
        /// <param name="projectHandle">Handle of the current project.</param>
        public static void CheckVersioning(int projectHandle)
        {
            // Only forwards the handle; which updates are applied depends on the flags set
            // beforehand, so set a mode first.
            AP.VersionCompatibilityManager.CheckVersioning(projectHandle);
        }

        /// <summary>
        /// Every public mode setter funnels through here, so the mask below applies to all of them.
        /// </summary>
        private static void SetVersionUpdateFlags(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags flags)
        {
            // Clears the MPNewVisualisation bit from whatever combination was passed, so no mode
            // ever requests it; other bits pass through unchanged.
            var noMPNewVisualisation = flags & ~PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.MPNewVisualisation;
            ((PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager2)AP.VersionCompatibilityManager).SetVersionUpdateFlags(noMPNewVisualisation);
        }
    }
}
