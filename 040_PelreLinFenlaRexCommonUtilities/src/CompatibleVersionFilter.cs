/*
 * Parses a compatibility expression once, in the constructor, into an inclusive pair of bounds,
 * then tests version strings against those bounds in Match. The constructor requires the shared
 * regex to cover the whole input. It tries the '~' range form first and falls back to the
 * single-version form, where wildcards and short versions widen into ranges through the
 * InitializeVersionRange overloads. A null bound means no limit on that side, and with both null
 * every parseable version matches.
 */
namespace PelreLin.FenlaRex.CommonUtilities
{
  using System;
  using System.Text.RegularExpressions;

  /// <summary>
  /// A class to parse compatible version.
  /// Version pattern is MajorVer.MinorVer[.Patch[.Revision]].
  /// Compatible Version is in form [lowVer][~][highVer]
  /// '~' is separator for a version range
  /// ([lowVer]~[highVer], [lowVer]~, ~[highVer]);
  /// '*' is not allowed in a version range.
  /// Without '~', a single version may use '*' as wildcard:
  /// *.* matches any version, MajorVer.* matches any version of that major version,
  /// MajorVer.MinorVer.* matches any version of that minor version, and so on.
  /// A single version given as MajorVer.MinorVer or MajorVer.MinorVer.Patch
  /// matches every version that begins with it.
  /// </summary>
  public class CompatibleVersionFilter : IVersionFilter
  {
    /// <summary>
    /// Every part is optional, so the pattern can match an empty string at index 0. The low and
    /// high halves capture the same shape into L and H groups, and only '~' separates them. A
    /// version needs at least major and minor, so a bare "5" is not covered in full and the
    /// constructor rejects it.
    /// </summary>
    private const string VERSION_RANGE_PATTERN =
    @"(?<lowVersion>((?<MajorL>\d+|\*{1})" +
    @"\.(?<MinorL>\d+|\*{1})" +
    @"(\.(?<PatchL>\d+|\*{1})+" +
    @"(\.(?<RevisionL>\d+|\*{1}))?)?))?" +
    @"(?<range>~)?" +
    @"(?<highVersion>((?<MajorH>\d+|\*{1})" +
    @"\.(?<MinorH>\d+|\*{1})" +
    @"(\.(?<PatchH>\d+|\*{1})+" +
    @"(\.(?<RevisionH>\d+|\*{1}))?)?))?";
    private static Regex _regex = new Regex(VERSION_RANGE_PATTERN);

    /// <summary>
    /// Inclusive upper bound; null when the expression sets no upper limit.
    /// </summary>
    private Version highVersion;

    /// <summary>
    /// Inclusive lower bound; null when the expression sets no lower limit.
    /// </summary>
    private Version lowVersion;

    /// <summary>
    /// Gets the compatible version
    /// </summary>
    public string CompatibleVersion { get; private set; }

    /// <summary>
    /// To check compatible version filter
    /// </summary>
    /// <param name="version">version</param>
    /// <returns>Match compatible version rule-true, otherwise-false</returns>
    public bool Match(string version)
    {
      if (string.IsNullOrEmpty(version)) return false;
      Version ver;
      // Anything Version.TryParse rejects, such as a bare major number or text, never matches.
      if (!Version.TryParse(version, out ver)) return false;
      // Missing parts count as 0, so "1.2" equals "1.2.0.0" and lies in "1.2" (1.2.0.0 ~ 1.2.max.max).
      Func<Version, Version> full = v => v == null ? null : new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
      Version low = full(lowVersion), high = full(highVersion);
      ver = full(ver);
      if (high == null && low == null) return true;
      if (high == null) return ver >= low;
      if (low == null) return ver <= high;
      return ver >= low && ver <= high;
    }

    /// <summary>
    /// Returns false when no '~' was captured, leaving the bounds for ParseSingleVersion. Each side
    /// that is present is parsed exactly as written, with no widening. A '*' on either side throws
    /// FormatException, and so does a bare '~'. Example: "1.5~" sets low 1.5 and high null.
    /// </summary>
    private bool ParseVersionInRange(Match match)
    {
      bool hasHighVersion = match.Groups["highVersion"].Success;
      bool hasLowVersion = match.Groups["lowVersion"].Success;

      string stLowVersion = null, stHighVersion = null;
      if (match.Groups["range"].Success)
      {
        if (hasLowVersion)
        {
          stLowVersion = match.Groups["lowVersion"].Value;
          if (stLowVersion.Contains("*")) throw new FormatException("'*' is not allowed in Version while '~' specified");
        }

        if (hasHighVersion)
        {
          stHighVersion = match.Groups["highVersion"].Value;
          if (stHighVersion.Contains("*")) throw new FormatException("'*' is not allowed in Version while '~' specified");
        }


        if (!hasLowVersion && !hasHighVersion) throw new FormatException("both low version and high version missing but '~' specified");

        if (hasHighVersion && hasLowVersion)
        {
          highVersion = new Version(stHighVersion);
          lowVersion = new Version(stLowVersion);
        }
        else if (hasLowVersion)
        {
          lowVersion = new Version(stLowVersion);
          highVersion = null;
        }
        else
        {
          lowVersion = null;
          highVersion = new Version(stHighVersion);
        }
        return true;
      }
      return false;
    }

    private bool ParseSingleVersion(Match match)
    {
      // Reached for empty input, which the regex matches in full with no groups captured.
      if (!match.Groups["lowVersion"].Success) throw new FormatException("Invalid version format");
      string versionText = match.Groups["lowVersion"].Value;

      bool hasMajorVer = match.Groups["MajorL"].Success;
      bool hasMinorVer = match.Groups["MinorL"].Success;
      bool hasPatchVer = match.Groups["PatchL"].Success;
      bool hasBuildVer = match.Groups["RevisionL"].Success;
      string stMajorVer = hasMajorVer ? match.Groups["MajorL"].Value : null;
      string stMinorVer = hasMinorVer ? match.Groups["MinorL"].Value : null;
      string stPatchVer = hasPatchVer ? match.Groups["PatchL"].Value : null;
      string stBuildVer = hasBuildVer ? match.Groups["RevisionL"].Value : null;

      if (!versionText.Contains("*"))
      {
        if (hasBuildVer)
        {
          InitializeVersionRange(stMajorVer, stMinorVer, stPatchVer, stBuildVer);
        }
        else if (hasPatchVer)
        {
          InitializeVersionRange(stMajorVer, stMinorVer, stPatchVer);
        }
        else if (hasMinorVer)
        {
          InitializeVersionRange(stMajorVer, stMinorVer);
        }

        return true;
      }

      if (hasMajorVer)
      {
        stMajorVer = match.Groups["MajorL"].Value;
        if (stMajorVer == "*")
        {
          highVersion = lowVersion = null;
          return true;
        }

        if (hasMinorVer)
        {
          stMinorVer = match.Groups["MinorL"].Value;
          if (stMinorVer == "*")
          {
            InitializeVersionRange(stMajorVer);
          }
          else
          {
            if (hasPatchVer)
            {
              stPatchVer = match.Groups["PatchL"].Value;
              if (stPatchVer == "*")
              {
                InitializeVersionRange(stMajorVer, stMinorVer);
              }
              else
              {
                if (hasBuildVer)
                {
                  stBuildVer = match.Groups["RevisionL"].Value;
                  if (stBuildVer == "*")
                  {
                    InitializeVersionRange(stMajorVer, stMinorVer, stPatchVer);
                  }
                  else //Major Minor Patch Build
                  {
                    lowVersion = highVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajorVer, stMinorVer, stPatchVer, stBuildVer));
                  }
                }
                else //Major Minor Patch
                {
                  InitializeVersionRange(stMajorVer, stMinorVer, stPatchVer);
                }
              }
            }
            else //Major Minor
            {
              InitializeVersionRange(stMajorVer, stMinorVer);
            }
          }
        }
        else
        {
          InitializeVersionRange(stMajorVer);
        }
      }
      else throw new FormatException("Major version missing");

      return false;
    }

    private void InitializeVersionRange(string stMajor, string stMinor, string stPatch, string stRevision)
    {
      highVersion = lowVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajor, stMinor, stPatch, stRevision));
    }

    private void InitializeVersionRange(string stMajor, string stMinor, string stPatch)
    {
      lowVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajor, stMinor, stPatch, "0"));
      highVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajor, stMinor, stPatch, int.MaxValue));
    }

    private void InitializeVersionRange(string stMajor, string stMinor)
    {
      lowVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajor, stMinor, "0", "0"));
      highVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajor, stMinor, int.MaxValue, int.MaxValue));
    }

    private void InitializeVersionRange(string stMajor)
    {
      lowVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajor, "0", "0", "0"));
      highVersion = new Version(string.Format("{0}.{1}.{2}.{3}", stMajor, int.MaxValue, int.MaxValue, int.MaxValue));
    }

    public CompatibleVersionFilter(string compatibleVer)
    {
      CompatibleVersion = compatibleVer;
      Match match = _regex.Match(compatibleVer);

      if (!match.Success)
      {
        throw new FormatException("invalid compatible version format");
      }

      // The pattern can match nothing at index 0, so comparing lengths is what rejects trailing or
      // unreadable text: "abc" yields an empty match of length 0 against 3.
      if (match.Value.Length != compatibleVer.Length)
      {
        throw new FormatException("invalid compatible version format");
      }

      // Only when no '~' was found is the text read as a single version.
      if (!ParseVersionInRange(match))
      {
        ParseSingleVersion(match);
      }
    }
  }
}
