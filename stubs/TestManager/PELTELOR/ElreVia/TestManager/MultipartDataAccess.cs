// Stand-in of the host's test manager plug-in (type MultipartDataAccess): a plain replacement so the test drivers compile and run; not the real host.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// One configuration value made of parts (e.g. a gateway parameter's type, name and value), written as the parts
    /// separated by ';'. A ';' or '\' inside a part is written with a '\' before it, so any text comes back as it was.
    /// Numbers are read and written in the invariant culture, truth values as "true"/"false".
    /// </summary>
    [TypeGuid("{DCB53965-815D-4750-89D9-4A9D47C12B9F}")]
    public class MultipartDataAccess : IMultipartDataAccess
    {
        readonly List<string> _parts = new List<string>();

        public void SetData(string stData)
        {
            _parts.Clear();
            if (string.IsNullOrEmpty(stData))
                return;
            var part = new StringBuilder();
            for (int i = 0; i < stData.Length; i++)
            {
                char c = stData[i];
                if (c == '\\' && i + 1 < stData.Length)
                    part.Append(stData[++i]);
                else if (c == ';')
                {
                    _parts.Add(part.ToString());
                    part.Clear();
                }
                else
                    part.Append(c);
            }
            _parts.Add(part.ToString());
        }

        public string GetData()
        {
            var data = new StringBuilder();
            for (int i = 0; i < _parts.Count; i++)
            {
                if (i > 0)
                    data.Append(';');
                data.Append((_parts[i] ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;"));
            }
            return data.ToString();
        }

        public int PartCounts => _parts.Count;

        public string GetString(int nIndex, string stDefault) => nIndex >= 0 && nIndex < _parts.Count ? _parts[nIndex] : stDefault;

        public int GetInt(int nIndex, int nDefault)
            => int.TryParse(GetString(nIndex, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int nValue) ? nValue : nDefault;

        public bool GetBool(int nIndex, bool bDefault) => bool.TryParse(GetString(nIndex, null), out bool bValue) ? bValue : bDefault;

        /// <summary>Sets the part; parts before it that were missing become empty.</summary>
        public void UpdateString(int nIndex, string stValue)
        {
            while (_parts.Count <= nIndex)
                _parts.Add(string.Empty);
            _parts[nIndex] = stValue ?? string.Empty;
        }

        public void UpdateInt(int nIndex, int nValue) => UpdateString(nIndex, nValue.ToString(CultureInfo.InvariantCulture));

        public void UpdateBool(int nIndex, bool bValue) => UpdateString(nIndex, bValue ? "true" : "false");
    }
}
