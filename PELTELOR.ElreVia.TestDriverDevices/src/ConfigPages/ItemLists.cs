// Missing code of part 247 (not shipped with it), written for this build: the items of the message check page's combo boxes
// (search kinds and severities), one instance so that a stored value finds the very item the combo box holds.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    internal class ItemLists
    {
        internal static ItemLists Instance { get; } = new ItemLists();

        readonly GenericListItem<string>[] _searchTypes;
        readonly GenericListItem<LoggerSeverity>[] _severities;

        ItemLists()
        {
            // The search by ID has its own radio button; the combo box offers the pattern kinds.
            _searchTypes = new[] { SearchType.Exact, SearchType.Substring, SearchType.MessageGlob, SearchType.Regex }
                .Select(t => new GenericListItem<string>(t.ToString(), t.ToString())).ToArray();
            _severities = ((LoggerSeverity[])Enum.GetValues(typeof(LoggerSeverity)))
                .Select(s => new GenericListItem<LoggerSeverity>(s, s.ToString())).ToArray();
        }

        internal object[] SearchTypes => _searchTypes.Cast<object>().ToArray();

        internal object[] Severities => _severities.Cast<object>().ToArray();

        /// <summary>The item of the search kind stored as <paramref name="stValue"/>; null for none.</summary>
        internal GenericListItem<string> GetSearchTypeByValue(string stValue)
        {
            return _searchTypes.FirstOrDefault(i => i.Value == stValue);
        }

        internal GenericListItem<LoggerSeverity> GetSeverityByValue(LoggerSeverity severity)
        {
            return _severities.FirstOrDefault(i => i.Value == severity);
        }
    }
}
