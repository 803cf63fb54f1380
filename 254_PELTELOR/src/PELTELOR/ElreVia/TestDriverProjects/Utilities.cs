/*
 * Holds two small helpers used by the test driver: wildcard matching of names, and the fixed list
 * of version-compatibility choices wrapped as CompatibilityItem objects.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    static class Utilities
    {
        #region Method to determine compatibility
        /// <summary>
        /// Escapes the filter and then turns the escaped ? into "." and the escaped * into ".*",
        /// anchored with \A and \Z, ignoring case, with Singleline so * also spans newlines. For
        /// example, "Proj*.project" becomes Proj.*\.project and matches "proj1.project".
        /// </summary>
        public static bool MatchWildCards(string stNameFilter, string stCompare)
        {
            Regex re = new Regex(@"\A" + Regex.Escape(stNameFilter).Replace(@"\?", ".").Replace(@"\*", ".*") + @"\Z",
                 RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return re.IsMatch(stCompare);
        }

        /// <summary>
        /// Returns a new array on every call, in the fixed order UpdateNothing, ShowDialog,
        /// UpdateAll, UpdateCompiler, UpdateLibraries, UpdateVisualisation; the ArrayList is copied
        /// into a typed array.
        /// </summary>
        public static CompatibilityItem[] AllCompatibilityItems()
        {
            ArrayList compatibilities = new ArrayList
            {
                new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateNothing),
                new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.ShowDialog),
                new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateAll),
                new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateCompiler),
                new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateLibraries),
                new CompatibilityItem(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateVisualisation)
            };
            CompatibilityItem[] compatibilityItems = new CompatibilityItem[compatibilities.Count];
            compatibilities.CopyTo(compatibilityItems);
            return compatibilityItems;
        }
        #endregion
    }
}
