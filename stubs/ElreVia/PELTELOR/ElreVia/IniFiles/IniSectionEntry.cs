// Stand-in of the host (IDE core) type IniSectionEntry: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IniFiles
{
    /// <summary>A "key=value" entry of an ini section.</summary>
    public class IniSectionEntry
    {
        readonly string _stValue;

        internal IniSectionEntry(string stKey, string stValue)
        {
            Key = stKey;
            _stValue = stValue;
        }

        public string Key { get; private set; }

        public string GetValue()
        {
            return _stValue;
        }
    }
}
