/*
 * Checks version strings and builds predicates that compare System.Version values against patterns
 * with '*' parts. Validate accepts only versions that System.Version can parse, unless the newest
 * version is allowed, in which case wildcard forms also pass. MatchVersion splits and parses the
 * pattern once, then returns a closure over up to four parts, in which each missing or '*' part
 * matches any value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.TestDriverLibraries
{
  internal static class VersionValidator
  {
    internal static bool Validate(string stVersion, bool bAllowNewestVersion)
    {
      bool bValidated = true;
      // Any exception leads to false, for example new Version("1"), which needs at least two
      // parts, or a null stVersion reaching a regex.
      try
      {
        if (bAllowNewestVersion)
        {
          // The regexes are not anchored, so they may match anywhere in the string. For example,
          // "1.2.*" fails the first two patterns and passes the third.
          if ((!"*".Equals(stVersion)) &&
              (!new Regex(@"[0-9]+[\.][0-9]+[\.][0-9]+[\.][0-9]+").IsMatch(stVersion)) &&
              (!new Regex(@"[0-9]+[\.][0-9]+[\.][0-9]+[\.]\*").IsMatch(stVersion)) &&
              (!new Regex(@"[0-9]+[\.][0-9]+[\.]\*").IsMatch(stVersion)) &&
              (!new Regex(@"[0-9]+[\.]\*").IsMatch(stVersion)) &&
              (!stVersion.Equals("*.*")))
          {
            bValidated = false;
          }
        }
        else
        { new Version(stVersion); }
      }
      catch (Exception)
      { bValidated = false; }

      return bValidated;
    }

    /// <summary>
    /// Create a filter which compares the components of the version with the parts of stPattern. Each '*' matches any value.
    /// </summary>
    /// <param name="stPattern"> Pattern like "1.0.*" or "2.4.1.*". </param>
    /// <returns> </returns>
    internal static Predicate<Version> MatchVersion(string stPattern)
    {
      // Empty entries are dropped, so "1..*" splits into "1" and "*". An empty pattern gives no
      // parts and throws below.
      string[] parts = stPattern.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
      if ((parts.Length < 1) || (parts.Length > 4))
      { throw new System.FormatException(Strings.Error_VersionMustContain1To4Elements); }

      // For example, "2.4.*" gives major 2 and minor 4, with build and revision left null, so any
      // version 2.4.x.y matches.
      int? iMajor = Parse(parts, 0);
      int? iMinor = Parse(parts, 1);
      int? iBuild = Parse(parts, 2);
      int? iRevision = Parse(parts, 3);

      return delegate (Version version)
      {
        // A Version built with fewer parts reads -1 for each unset field. So pattern "1.0.0" does
        // not match new Version(1,0), whose Build is -1.
        if (iMajor.HasValue && !iMajor.Value.Equals(version.Major))
        { return false; }
        if (iMinor.HasValue && !iMinor.Value.Equals(version.Minor))
        { return false; }
        if (iBuild.HasValue && !iBuild.Value.Equals(version.Build))
        { return false; }
        if (iRevision.HasValue && !iRevision.Value.Equals(version.Revision))
        { return false; }
        return true;
      };
    }

    private static int? Parse(string[] pattern, int index)
    {
      // A part beyond the end of the pattern or a literal "*" returns null, which matches any
      // value in the predicate.
      if (index >= pattern.Length || pattern[index] == "*")
      { return null; }
      // A non-numeric part other than "*" throws FormatException here, while the pattern is being
      // built rather than when versions are matched.
      return int.Parse(pattern[index], CultureInfo.InvariantCulture);
    }
  }
}
