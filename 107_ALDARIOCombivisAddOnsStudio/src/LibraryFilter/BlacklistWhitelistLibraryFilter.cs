using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ALDARIO.Utilities.BaseTypeExtensions;

namespace ALDARIO.Combivis.AddOns.Studio.LibraryFilter
{
    /// <summary>
    /// This class will provide functionality of filtering libraries based on whitelist/blacklist.
    /// <see cref="IBlacklistWhitelistLibraryFilter.ShouldLibraryBeVisible(string)"/>
    /// First check will be against the whitelist. If the displayname of the library is NOT contained in the whitelist,
    /// the blacklist will be checked for containment. If the libraies displayname is CONTAINED in the blacklist,
    /// the library will be hidden.
    /// </summary>
    public class BlacklistWhitelistLibraryFilter : IBlacklistWhitelistLibraryFilter
    {
        private List<string> _whitelist;
        private List<string> _blacklist;

        public BlacklistWhitelistLibraryFilter(string whiteListPath, string blackListPath)
            : this(LoadLibraryBlackOrWhitelist(whiteListPath),
                   LoadLibraryBlackOrWhitelist(blackListPath))
        {
        }

        /// <summary>
        /// Both lists are used as given. Empty lists make every library visible.
        /// </summary>
        public BlacklistWhitelistLibraryFilter(List<string> whiteList, List<string> blackList)
        {
            _whitelist = whiteList;
            _blacklist = blackList;
        }

        public static List<string> LoadLibraryBlackOrWhitelist(string filePath)
        {
            // A missing file gives an empty list. With no whitelist nothing is forced visible, and
            // with no blacklist nothing is hidden.
            if (File.Exists(filePath))
            {
                // Encoding.Default is the system ANSI code page. Blank lines are dropped and the
                // rest trimmed. A line starting with ";" after trimming is a comment, so indented
                // comments are skipped too.
                return File.ReadAllLines(filePath, Encoding.Default)
                           .Where(line => !string.IsNullOrWhiteSpace(line))
                           .Select(line => line.Trim()) //trimming spaces and tabs 
                           .Where(line => !line.StartsWith(";"))
                           .ToList();
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Entries match as case-insensitive substrings, and a whitelist match wins. For example,
        /// with whitelist "Util" and blacklist "Standard": "Standard Util" is visible, "Standard"
        /// is hidden, and "Math" is visible.
        /// </summary>
        public bool ShouldLibraryBeVisible(string libraryisplayName)
        {
            if (_whitelist.Any(whiteListEntry => libraryisplayName.Contains(whiteListEntry, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            if (_blacklist.Any(blackListEntry => libraryisplayName.Contains(blackListEntry, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            return true;
        }
    }
}
