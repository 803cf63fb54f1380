/*
 * Shared helpers for the system test actions: wildcard matching, a copied list of the message
 * storage's categories, and the accepted date and time formats.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Messages;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    static class Utilities
    {
        internal static bool MatchWildCards(String stNameFilter, String stCompare)
        {
            // Escapes the filter, turns the escaped ? and * into . and .*, and anchors the pattern
            // at both ends, matching without regard to case. For example, Err* matches error 12
            // but not MyError.
            Regex reNameFilter = new Regex(@"\A" + Regex.Escape(stNameFilter)
                                           .Replace(@"\?", ".")
                                           .Replace(@"\*", ".*") + @"\Z",
                                        RegexOptions.IgnoreCase | RegexOptions.Singleline);

            return reNameFilter.IsMatch(stCompare);
        }

        internal static List<IMessageCategory> GetCategories()
        {
            var MessageCategories = Core.SystemInstances.MessageStorage.Categories;
            List<IMessageCategory> categories = new List<IMessageCategory>();
            foreach (var category in MessageCategories)
            {
                categories.Add(category);
            }
            // An empty category list is treated as an error rather than returned.
            if (categories.Count == 0)
            {
                throw new System.Exception(Strings.Error_NoMessageCategoryAvailable);
            }
            return categories;
        }

        internal static readonly string[] DATE_TIME_FORMATS = { "G", "g", "F", "f", "O", "R", "s", "U", "u", "yyyy-MM-dd HH:mm:ss" };

        /// <summary>
        /// TimeSpan custom formats need their separators escaped; for example, hh\:mm\:ss reads
        /// 01:02:03.
        /// </summary>
        internal static readonly string[] TIME_SPAN_FORMATS = { @"dd\.hh\:mm\:ss", @"hh\:mm\:ss", @"mm\:ss", @"ss\.fff" };
    }
}
