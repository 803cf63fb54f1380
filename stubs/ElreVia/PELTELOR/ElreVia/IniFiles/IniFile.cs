// Stand-in of the host (IDE core) type IniFile: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.IniFiles
{
    /// <summary>An ini file: "[Section]" lines, each followed by "key=value" lines; ";" starts a comment line.</summary>
    public class IniFile
    {
        readonly List<IniSection> _sections = new List<IniSection>();

        /// <summary>Reads the file; throws when it can't be read.</summary>
        public void Load(string stFileName)
        {
            _sections.Clear();
            IniSection section = null;
            foreach (string stRawLine in File.ReadAllLines(stFileName))
            {
                string stLine = stRawLine.Trim();
                if (stLine.Length == 0 || stLine.StartsWith(";"))
                    continue;
                if (stLine.StartsWith("[") && stLine.EndsWith("]"))
                {
                    section = new IniSection(stLine.Substring(1, stLine.Length - 2).Trim());
                    _sections.Add(section);
                    continue;
                }
                int nEquals = stLine.IndexOf('=');
                if (section != null && nEquals > 0)
                    section.Add(new IniSectionEntry(stLine.Substring(0, nEquals).Trim(), stLine.Substring(nEquals + 1).Trim()));
            }
        }

        /// <summary>The sections in the order of the file.</summary>
        public IEnumerable<IniSection> Sections
        {
            get { return _sections; }
        }

        /// <summary>Adds a section after the others.</summary>
        public void AddSection(IniSection section)
        {
            _sections.Add(section);
        }

        /// <summary>The section of that name (case-insensitive), or null when there is none.</summary>
        public IniSection ReadSection(string stSectionName)
        {
            return _sections.Find(s => string.Equals(s.Name, stSectionName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
