// Stand-in of the host (IDE core) type CanEdsFile: a plain replacement so the parts compile and run; not the real host.
// A plain reader of an electronic data sheet (EDS, INI layout): the objects listed in [MandatoryObjects], [OptionalObjects]
// and [ManufacturerObjects] (SupportedObjects=n, 1=0x1000, ...), each object in its section [1000] and its sub-indexes in
// [1000sub1], ... with ParameterName, DataType, AccessType, DefaultValue, PDOMapping, SubNumber.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PELTELOR.ElreVia.EdsFiles
{
    public class CanEdsFile
    {
        static readonly string[] OBJECT_LISTS = { "MandatoryObjects", "OptionalObjects", "ManufacturerObjects" };
        readonly Dictionary<string, Dictionary<string, string>> _sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        readonly List<uint> _objects = new List<uint>();

        public CanEdsFile(Stream stream, string stName)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            Name = stName;
            Dictionary<string, string> section = null;
            using (var reader = new StreamReader(stream, System.Text.Encoding.Default, true, 1024, true))
            {
                string stLine;
                while ((stLine = reader.ReadLine()) != null)
                {
                    stLine = stLine.Trim();
                    if (stLine.Length == 0 || stLine.StartsWith(";", StringComparison.Ordinal))
                        continue;
                    if (stLine.StartsWith("[", StringComparison.Ordinal) && stLine.EndsWith("]", StringComparison.Ordinal))
                    {
                        string stSection = stLine.Substring(1, stLine.Length - 2).Trim();
                        if (!_sections.TryGetValue(stSection, out section))
                            _sections[stSection] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        continue;
                    }
                    int nEquals = stLine.IndexOf('=');
                    if (section != null && nEquals > 0)
                        section[stLine.Substring(0, nEquals).Trim()] = stLine.Substring(nEquals + 1).Trim();
                }
            }
            foreach (string stList in OBJECT_LISTS)
            {
                Dictionary<string, string> list;
                if (!_sections.TryGetValue(stList, out list))
                    continue;
                int nCount = (int)ParseNumber(Get(list, "SupportedObjects"));
                for (int i = 1; i <= nCount; i++)
                    _objects.Add((uint)ParseNumber(Get(list, i.ToString(CultureInfo.InvariantCulture))));
            }
        }

        public string Name { get; }

        /// <summary>The number of objects the file lists.</summary>
        public int nSupportedObjects
        {
            get { return _objects.Count; }
        }

        /// <summary>The index of the n-th listed object (from 1) whose index is in the range; 0 when there is none.</summary>
        public uint GetObjectIndexInRange(int nFrom, int nTo, int nNumber)
        {
            int n = 0;
            foreach (uint uiIndex in _objects)
            {
                if (uiIndex < nFrom || uiIndex > nTo)
                    continue;
                if (++n == nNumber)
                    return uiIndex;
            }
            return 0;
        }

        /// <summary>The number of sub-indexes of the object (its SubNumber; 0 for a simple object).</summary>
        public int GetSubNumber(int nIndex, bool bDefault)
        {
            return (int)ParseNumber(Get(Section(nIndex, -1), "SubNumber"));
        }

        /// <summary>Whether the file describes the object (sub-index -1) or its sub-index.</summary>
        public bool HasObject(int nIndex, int nSubIndex)
        {
            return Section(nIndex, nSubIndex) != null;
        }

        public string GetParameterName(int nIndex, int nSubIndex)
        {
            return Get(Section(nIndex, nSubIndex), "ParameterName");
        }

        public string GetAccessTypeString(int nIndex, int nSubIndex)
        {
            return Get(Section(nIndex, nSubIndex), "AccessType");
        }

        public int GetDataTypeIndex(int nIndex, int nSubIndex)
        {
            return (int)ParseNumber(Get(Section(nIndex, nSubIndex), "DataType"));
        }

        public string GetDefaultValue(int nIndex, int nSubIndex)
        {
            return Get(Section(nIndex, nSubIndex), "DefaultValue");
        }

        public bool GetPDOMapping(int nIndex, int nSubIndex)
        {
            return ParseNumber(Get(Section(nIndex, nSubIndex), "PDOMapping")) != 0;
        }

        Dictionary<string, string> Section(int nIndex, int nSubIndex)
        {
            string stName = nIndex.ToString("X4", CultureInfo.InvariantCulture) + (nSubIndex >= 0 ? "sub" + nSubIndex.ToString("X", CultureInfo.InvariantCulture) : string.Empty);
            Dictionary<string, string> section;
            return _sections.TryGetValue(stName, out section) ? section : null;
        }

        static string Get(Dictionary<string, string> section, string stKey)
        {
            string stValue;
            return section != null && section.TryGetValue(stKey, out stValue) ? stValue : string.Empty;
        }

        static long ParseNumber(string stValue)
        {
            if (string.IsNullOrEmpty(stValue))
                return 0;
            long lValue;
            if (stValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.TryParse(stValue.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lValue) ? lValue : 0;
            return long.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) ? lValue : 0;
        }
    }
}
