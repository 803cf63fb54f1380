// Written for this build: the missing half of 059's InstallLibraryHelper (not shipped): installing the library file the
// user chose in the library install dialog.
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PelreLin.FenlaRex.NWLEditorExtension.ToolBoxItemLibraryLoadService
{
    internal static partial class InstallLibraryHelper
    {
        /// <summary>
        /// Installs the file (converted first by the project converter of the guid, Guid.Empty for a library file) into the
        /// first library repository; true when the installed library is the one of the title.
        /// </summary>
        public static bool InstalMissingLibrary(string stFileName, Guid converterFactoryGuid, string stLibraryTitle)
        {
            if (string.IsNullOrEmpty(stFileName))
                return false;
            IManagedLibrary library = TryInstallLibrary(converterFactoryGuid, stFileName);
            if (library == null)
                return false;
            if (!string.IsNullOrEmpty(stLibraryTitle) && !string.Equals(library.Title, stLibraryTitle, StringComparison.OrdinalIgnoreCase))
            {
                APEnvironment.Engine.MessageService.Error(string.Format("The installed library '{0}' is not the required library '{1}'.", library.Title, stLibraryTitle));
                return false;
            }
            return true;
        }
    }
}
