// Stand-in of the host (IDE core) type FileCommandHelper: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>Checks of the file commands.</summary>
    public static class FileCommandHelper
    {
        /// <summary>
        /// Why a new project of that name can't be made in that location from that template; null when it can.
        /// </summary>
        public static string AssertNamingConventions(string stLocation, string stName, string stTemplatePath)
        {
            if (string.IsNullOrWhiteSpace(stName))
                return "Please enter a name for the project.";
            if (stName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return "The project name '" + stName + "' contains characters that are not allowed in a file name.";
            if (string.IsNullOrWhiteSpace(stLocation) || stLocation.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return "The location '" + stLocation + "' is not a valid folder.";
            if (!File.Exists(stTemplatePath))
                return "The project template '" + stTemplatePath + "' does not exist.";
            return null;
        }
    }
}
