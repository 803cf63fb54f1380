// Stand-in of the host (IDE core) type StandardStringDB: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities.StringDB.DynStr;

namespace PELTELOR.ElreVia.Utilities.StringDB
{
    /// <summary>A database of translated texts read from a file, with translators of texts given in code below it.</summary>
    public class StandardStringDB
    {
        readonly List<DynamicTranslator> _subTranslators = new List<DynamicTranslator>();

        public StandardStringDB(string stPath, ReadOption option)
        {
            Path = stPath;
            Option = option;
        }

        public string Path { get; }

        public ReadOption Option { get; }

        public void AddSubTranslator(DynamicTranslator translator)
        {
            _subTranslators.Add(translator);
        }
    }
}
