// Stand-in of the host (IDE core) type DynamicTranslator: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities.StringDB.DynStr
{
    /// <summary>Texts of keys given in code.</summary>
    public class DynamicTranslator
    {
        readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public void AddString(string stKey, string stText)
        {
            _strings[stKey] = stText;
        }
    }
}
