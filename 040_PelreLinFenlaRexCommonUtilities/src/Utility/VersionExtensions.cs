// Written for this build: part 040's own missing version extension (not shipped), with only what its callers (044, 047) use.
namespace PelreLin.FenlaRex.CommonUtilities.Utility
{
    /// <summary>
    /// Version text helpers.
    /// </summary>
    public static class VersionExtensions
    {
        /// <summary>
        /// True when <paramref name="version"/> lies in <paramref name="compatibleVersion"/>, a rule in the
        /// form <see cref="CompatibleVersionFilter"/> reads (e.g. "1.2", "1.0~2.0", "1.*"). An empty rule
        /// restricts nothing: every version is compatible with it.
        /// </summary>
        public static bool IsCompatibleVersion(this string version, string compatibleVersion)
        {
            if (string.IsNullOrEmpty(compatibleVersion))
            {
                return true;
            }
            return new CompatibleVersionFilter(compatibleVersion).Match(version);
        }

        /// <summary>
        /// Compares the first <paramref name="fieldCount"/> fields (major, minor, build, revision) of the two
        /// versions: less than 0 when <paramref name="version"/> is older, 0 when equal, more than 0 when newer.
        /// A field a version does not have counts as 0; a null version is older than any other. (Used by 044.)
        /// </summary>
        public static int CompareTo(this System.Version version, System.Version other, int fieldCount)
        {
            if (version == null || other == null)
            {
                return version == null ? (other == null ? 0 : -1) : 1;
            }
            int[] a = { version.Major, version.Minor, version.Build, version.Revision };
            int[] b = { other.Major, other.Minor, other.Build, other.Revision };
            for (int i = 0; i < fieldCount && i < 4; i++)
            {
                int x = a[i] < 0 ? 0 : a[i];
                int y = b[i] < 0 ? 0 : b[i];
                if (x != y)
                {
                    return x < y ? -1 : 1;
                }
            }
            return 0;
        }
    }
}
