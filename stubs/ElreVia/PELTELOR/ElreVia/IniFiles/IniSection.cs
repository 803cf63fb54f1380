// Stand-in of the host (IDE core) type IniSection: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IniFiles
{
    /// <summary>A section of an ini file.</summary>
    public class IniSection
    {
        readonly List<IniSectionEntry> _entries = new List<IniSectionEntry>();

        public IniSection()
        {
        }

        internal IniSection(string stName)
        {
            Name = stName;
        }

        public string Name { get; private set; }

        public string GetSectionName()
        {
            return Name;
        }

        public void SetSectionName(string stName)
        {
            Name = stName;
        }

        /// <summary>Adds the entry "key=value"; key and value are trimmed.</summary>
        public void AddSectionEntry(string stKey, string stValue)
        {
            Add(new IniSectionEntry(stKey.Trim(), stValue.Trim()));
        }

        internal void Add(IniSectionEntry entry)
        {
            _entries.Add(entry);
        }

        /// <summary>The entry of that key (case-insensitive), or null when there is none.</summary>
        public IniSectionEntry GetSectionEntry(string stKey)
        {
            return _entries.Find(e => string.Equals(e.Key, stKey, StringComparison.OrdinalIgnoreCase));
        }
    }
}
