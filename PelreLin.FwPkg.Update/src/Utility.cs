// Written for this build: 053's helper class Utility (not shipped), with the members its callers use: temporary working
// folders of packages, the version match of package loaders, and the compatible-id/-version checks (042's, by the same names).
using System;
using System.IO;

namespace PelreLin.FwPkg.Update
{
    internal static class Utility
    {
        /// <summary>Match values of a loader's version against a manifest version, best last: the major differs, the minor
        /// differs, the build differs, the revision differs, all equal. A loader is taken from <see cref="BUILD_NOT_MATCH"/> up
        /// (same major and minor version).</summary>
        public const long MAJOR_NOT_MATCH = 0;
        public const long MINOR_NOT_MATCH = 1;
        public const long BUILD_NOT_MATCH = 2;
        public const long REVISION_NOT_MATCH = 3;
        public const long FULL_MATCH = 4;

        /// <summary>How well a loader of version <paramref name="loaderVersion"/> fits a package of version <paramref name="targetVersion"/>.</summary>
        public static long GetMatchValue(Version loaderVersion, Version targetVersion)
        {
            if (loaderVersion == null || targetVersion == null || loaderVersion.Major != targetVersion.Major)
                return MAJOR_NOT_MATCH;
            if (loaderVersion.Minor != targetVersion.Minor)
                return MINOR_NOT_MATCH;
            if (Math.Max(loaderVersion.Build, 0) != Math.Max(targetVersion.Build, 0))
                return BUILD_NOT_MATCH;
            if (Math.Max(loaderVersion.Revision, 0) != Math.Max(targetVersion.Revision, 0))
                return REVISION_NOT_MATCH;
            return FULL_MATCH;
        }

        /// <summary>A new, unique folder under the user's temporary folder (created when <paramref name="bCreate"/> is set).</summary>
        public static string GetTemporaryDirectory(bool bCreate = true)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            if (bCreate)
                Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Deletes a folder with everything in it; a folder that is not there (or cannot be deleted) is left.</summary>
        public static void DeleteFolder(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                    Directory.Delete(path, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>The compatible id of a device id (the family's rule, 042).</summary>
        public static bool GetCompatibleId(string id, string version, bool bAnyId, out string compatibleId)
        {
            return PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(id, version, bAnyId, out compatibleId);
        }

        /// <summary>Whether a device is the described one in a compatible version (the family's rule, 042).</summary>
        public static bool IsMatchWithCompatibleVersion(int type, string id, string version, int devType, string devId, string compatibleVersion)
        {
            return PelreLin.FenlaRex.ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(type, id, version, devType, devId, compatibleVersion);
        }
    }
}
