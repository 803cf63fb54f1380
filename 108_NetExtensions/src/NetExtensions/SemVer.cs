using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace NetExtensions
{
    /// <summary>
    /// Basic support for version ranges of <see cref="Version"/> class.
    /// See <see href="https://github.com/npm/node-semver"/>.
    /// </summary>
    public static class SemVer
    {
        /// <summary>
        /// Version range patterns supported by <see cref="SemVer.Satisfies"/>.
        /// </summary>
        public const string RangePattern = @"\*|\d+(\.\d+){0,2}\.\*|\d+(\.\d+){3}";

        /// <summary>
        /// Anchoring makes the whole trimmed range match one alternative: "*", 1 to 3 numbers
        /// followed by ".*", or exactly four numbers.
        /// </summary>
        private static readonly Regex RangeRegex = new Regex("^(" + RangePattern + ")$");

        /// <summary>
        /// Checks if <paramref name="stringVersion" /> satisfies the version range <paramref name="range" />. Supports
        /// <c>*</c>, <c>x.*</c> and <c>x.x.*</c> syntax.
        /// </summary>
        /// <example>
        /// <code>
        /// SemVer.Satisfies("1.2.3", "*") == true // any version is valid
        /// SemVer.Satisfies("1.1.1.1", "1.1.1.1")
        /// SemVer.Satisfies("1.2.1", "1.2.*")
        /// SemVer.Satisfies("1.2.5", "1.*")
        /// SemVer.Satisfies("2.2.5", "1.*") == false
        /// </code>
        /// </example>
        public static bool Satisfies(string stringVersion, string range)
        {
            // Text that does not parse as a Version returns false instead of throwing; an invalid
            // range still throws in CreateMatch.
            if (!Version.TryParse(stringVersion,out var version))
                return false;
            Contracts.RequireArgNotNull(version, nameof(version));
            Contracts.RequireArgNotNull(range, nameof(range));

            return CreateMatch(range)(version);
        }

        /// <summary>
        /// Filters versions that satisfy the version range <paramref name="range" />. Supports
        /// <c>*</c>, <c>x.*</c> and <c>x.x.*</c> syntax.
        /// </summary>
        /// <example>
        /// <code>
        /// SemVer.WhereSatisfying(toFilter, "*")
        /// SemVer.WhereSatisfying(toFilter, "1.1.1.1")
        /// SemVer.WhereSatisfying(toFilter, "1.2.*")
        /// SemVer.WhereSatisfying(toFilter, "1.*")
        /// </code>
        /// </example>
        public static IEnumerable<Version> WhereSatisfying(
          IEnumerable<Version> versions, string range)
        {
            Contracts.RequireArgNotNull(versions, nameof(versions));
            Contracts.RequireArgNotNull(range, nameof(range));

            var versionMatch = CreateMatch(range);

            return versions.Where(versionMatch);
        }

        /// <summary>
        /// Creates the match version selector.
        /// </summary>
        public static Func<Version, bool> CreateMatch(string range)
        {
            Contracts.RequireArgNotNull(range, nameof(range));
            range = range.Trim();

            if (!RangeRegex.IsMatch(range))
                throw new Exception($"Invalid range format '{range}'");

            // For "1.2.*", parts is ["1","2","*"] and the last part is dropped, leaving the
            // numbers [1,2].
            var isAny = range.Last() == '*';
            var parts = range.Split('.');
            var partsCount = parts.Length - (isAny ? 1 : 0);
            // The regex guarantees every kept part is all digits, so int.Parse only fails on
            // overflow.
            var numbers = parts.Take(partsCount).Select(int.Parse).ToArray();

            var hasParts = partsCount > 0;
            var usingHyphenSyntax = hasParts && isAny; // "1.2.*" syntax
            var usingSevSyntax = hasParts && !isAny;
            var usingAny = !hasParts && isAny;

            if (usingHyphenSyntax)
            {
                // For [1,2], the lower bound is 1.2 and the upper bound is 1.3, and 1.2.x falls
                // between them.
                var versionA = CreateVersion(numbers, false);
                var versionB = CreateVersion(numbers, true);
                // a >= v1 && a < v2
                return v => versionA <= v && v < versionB;
            }

            if (usingSevSyntax)
            {
                var version = CreateVersion(numbers, false);
                return v => version == v;
            }

            if (usingAny)
                return v => true;

            // Increments a copy, so the lower bound built from the same array stays unchanged.
            Version CreateVersion(int[] nums, bool incLast)
            {
                if (incLast)
                {
                    nums = nums.ToArray();
                    nums[partsCount - 1]++;
                }

                switch (nums.Length)
                {
                    case 0: return new Version();
                    // Version needs at least two parts, so [1] becomes 1.0.
                    case 1: return new Version(nums[0], 0);
                    default: return Version.Parse(string.Join(".", nums));
                }
            }

            throw new Exception($"Invalid range format '{range}'");
        }
    }

}
