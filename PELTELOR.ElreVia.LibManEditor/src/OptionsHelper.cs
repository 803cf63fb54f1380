// Missing code of part 141 (library manager editor), written for this build: the options the editor's commands read.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Options of the editor, from the host's customization (section "LibManEditor").</summary>
    internal static class OptionsHelper
    {
        /// <summary>Whether "Add Library without Placeholders" is offered: on unless the customization switches it off.</summary>
        public static bool ShowAddLibrariesWithoutPlaceholdersCommand
        {
            get { return !GetCustomizationFlag("HideAddLibrariesWithoutPlaceholdersCommand"); }
        }

        /// <summary>Whether downloading missing libraries is not offered: so when the customization says so.</summary>
        public static bool LibraryDownloadNotSupported
        {
            get { return GetCustomizationFlag("LibraryDownloadNotSupported"); }
        }

        static bool GetCustomizationFlag(string stKey)
        {
            IOEMCustomization customization = APEnvironment.Engine.OEMCustomization;
            return customization != null && customization.HasValue("LibManEditor", stKey) && customization.GetBoolValue("LibManEditor", stKey);
        }
    }
}
