/*
 * Finds a connector's custom item by name, ignoring case, and returns the text between the first
 * '>' and the last '<' of its data, trimmed of spaces and line breaks, or null.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Helper
{
    public static class CustomTagHelper
    {
        /// <summary>
        /// Greedy and Singleline, so the capture spans lines and nested tags:
        /// "&lt;a&gt;&lt;b&gt;x&lt;/b&gt;&lt;/a&gt;" yields "&lt;b&gt;x&lt;/b&gt;", and "&lt;v&gt;
        /// 5 &lt;/v&gt;" yields "5" after trimming.
        /// </summary>
        private static readonly Regex CustomItemRegex = new Regex(">(.+)<", RegexOptions.Compiled | RegexOptions.Singleline);

        public static string GetCustomTag(IConnector connector, string customTagName)
        {
            var stringComparer = StringComparer.OrdinalIgnoreCase;

            foreach (ICustomItem customItem in ( IEnumerable ) connector.CustomItems)
            {
                if (stringComparer.Equals(customItem.Name, customTagName) == false)
                {
                    continue;
                }

                // An item whose name matches but whose data has no match is skipped and the search
                // goes on.
                var customItemMatch = CustomItemRegex.Match(customItem.Data);
                if (customItemMatch.Success)
                {
                    var customItemsString = customItemMatch.Groups[1].Value.Trim(' ', '\r', '\n');
                    return customItemsString;
                }
            }

            return null;
        }
    }
}
