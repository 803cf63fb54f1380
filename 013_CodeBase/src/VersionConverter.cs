using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CodeBase
{
    /// <summary>
    /// Class with functions for converting target versions of ElreVia.
    /// </summary>
    public static class VersionConverter
    {
        private const string AlphaStage = "Alpha";
        private const string BetaStage = "Beta";
        private const string ReleaseCandidateStage = "RC";
        private const string HotfixStage = "Hotfix";

        /// <summary>
        /// Gets the stage of version by using the given version string.
        /// </summary>
        /// <param name="version">Full version from .dll, e.g. 3.5.0.500.</param>
        /// <returns>Version stage, e.g. "3.5 Beta 10" or "3.50" for release versions.</returns>
        public static string GetVersionStage(string version)
        {
            // new Version throws on null or malformed strings, and a two-part string leaves Build
            // at -1.
            return GetVersionStage(new Version(version));
        }

        /// <summary>
        /// Gets the stage of version by using the given version.
        /// </summary>
        /// <param name="version">Version.</param>
        /// <returns>Version stage, e.g. "3.5 Beta 10" or "3.50" for release versions.</returns>
        public static string GetVersionStage(Version version)
        {
            if (version.Build == 300 ||
                (version.Major == 3 && version.Minor == 30))
            {
                // Release version
                return FormattableString.Invariant($"{version.Major}.{version.Minor:D2}");
            }

            string versionName, stageVersion;
            int build = version.Build;
            if (version.Build >= 0 && version.Build < 100)
            {
                build = version.Build;
                versionName = AlphaStage;
            }
            else if (version.Build >= 100 && version.Build < 200)
            {
                build = version.Build - 100;
                versionName = BetaStage;
            }
            else if (version.Build >= 200 && version.Build < 300)
            {
                build = version.Build - 200;
                versionName = ReleaseCandidateStage;
            }
            else if (version.Build > 300)
            {
                build = version.Build - 300;
                versionName = HotfixStage;
            }
            else
            {
                // Reached only for a negative build, e.g. a two-part version; the label then has
                // an empty stage name and the raw build, such as "3.5  -1".
                versionName = string.Empty;
            }

            stageVersion = build.ToString("D2", CultureInfo.InvariantCulture);
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1} {2} {3}", version.Major, version.Minor, versionName, stageVersion);
        }

        /// <summary>
        /// Gets the semantic version by using the given internal version stage.
        /// </summary>
        /// <param name="versionStage">Version stage, e.g. "3.5 Beta 10" (with leading "0") or release version "3.5".</param>
        /// <returns>Version in format <c>x.y.z.plus</c>; <c>null</c> if versionStage does not match.</returns>
        public static Version GetSemanticVersion(string versionStage)
        {
            // The dot is unescaped, so any single character between the numbers matches, e.g.
            // "3x5" parses as 3.5.
            var regexRelease = new Regex(@"^([0-9]+).([0-9]+)$");
            var regexStage = new Regex(@"^([0-9]+).([0-9]+)\s(\w+)\s([0-9]+)$");
            Match matchRelease = regexRelease.Match(versionStage);
            Match matchStage = regexStage.Match(versionStage);

            // Inverse of the offsets used in GetVersionStage; stage names must match exactly, case
            // included, or -1 is returned.
            int GetBuildVersionNumber(string stage, string buildString)
            {
                // The regex guarantees digits but not size, so a very long number throws
                // OverflowException.
                var build = int.Parse(buildString, CultureInfo.InvariantCulture);
                switch (stage)
                {
                    case AlphaStage:
                        return build;
                    case BetaStage:
                        return build + 100;
                    case ReleaseCandidateStage:
                        return build + 200;
                    case HotfixStage:
                        return build + 300;
                    default:
                        return -1;
                }
            }
            
            // A bare "major.minor" is read as a release and gets build 300, mirroring
            // GetVersionStage. Example: "3.5" gives 3.5.300.0.
            if (matchRelease.Success)
            {
                var major = int.Parse(matchRelease.Groups[1].Value, CultureInfo.InvariantCulture);
                var minor = int.Parse(matchRelease.Groups[2].Value, CultureInfo.InvariantCulture);
                var build = 300;
                return new Version(major, minor, build, 0);
            }

            if (matchStage.Success)
            {
                var major = int.Parse(matchStage.Groups[1].Value, CultureInfo.InvariantCulture);
                var minor = int.Parse(matchStage.Groups[2].Value, CultureInfo.InvariantCulture);
                var stage = matchStage.Groups[3].Value;
                var buildString = matchStage.Groups[4].Value;
                var build = GetBuildVersionNumber(stage, buildString);
                if (build == -1)
                {
                    return null;
                }

                // Revision is always 0, so the revision of the source version is lost in a round
                // trip.
                return new Version(major, minor, build, 0);
            }

            return null;
        }
    }
}
