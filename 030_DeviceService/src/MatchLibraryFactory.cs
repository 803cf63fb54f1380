/*
 * Builds library criteria from display names. A company criterion parses the display name with the
 * registered parser and compares the company it finds. CreateAny combines several criteria so that
 * any one of them suffices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using NetExtensions;

namespace DeviceService
{
    [TypeGuid("{5ce02842-0132-4cba-977a-80d40757944e}")]
    public class MatchLibraryFactory : IMatchLibraryFactory
    {
        private static readonly MatchLibraryCriteria MatchAnyLibrary =
            new MatchLibraryCriteria(displayLibraryName => true);

        public MatchLibraryCriteria DefaultMatchAnyLibrary
        {
            get
            {
                return MatchAnyLibrary;
            }
        }

        /// <summary>
        /// A null company throws ArgumentNullException; an empty or whitespace-only one throws
        /// ArgumentException.
        /// </summary>
        public MatchLibraryCriteria Create(string company)
        {
            if (company == null)
            {
                throw new ArgumentNullException("company");
            }

            if (string.IsNullOrWhiteSpace(company))
            {
                throw new ArgumentException("Argument cannot be empty.", "company");
            }

            return new MatchLibraryCriteria(
                displayName =>
                {
                    string _, __, foundCompany;
                    // A name the parser cannot split never matches. Otherwise the comparison
                    // ignores case, so a company given as "abc" matches a parsed "ABC".
                    return AP.DisplayNameParser.ParseDisplayName(displayName, out _, out __, out foundCompany) &&
                                                        StringComparer.OrdinalIgnoreCase.Equals(company, foundCompany);
                });
        }

        /// <summary>
        /// The criteria are copied into an array up front. An empty list yields a criterion that
        /// matches no library.
        /// </summary>
        public MatchLibraryCriteria CreateAny(IEnumerable<MatchLibraryCriteria> matches)
        {
            if (matches == null)
            {
                throw new ArgumentNullException("matches");
            }

            var matchesArray = matches.ToArray();
            return new MatchLibraryCriteria(
                displayName => matchesArray.Any(
                    p => p(displayName)));
        }
    }
}
