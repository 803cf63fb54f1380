// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleDataElemFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Creates the elements of the data stored with module instances.</summary>
    public class ModuleDataElemFactory : IModuleDataElemFactory
    {
        public static ModuleDataElemFactory Instance { get; } = new ModuleDataElemFactory();

        public IModuleDataDictW CreateDict()
        {
            return new ModuleDataDict();
        }

        public IModuleDataItem CreateItem(object value)
        {
            return new ModuleDataItem(value);
        }
    }
}
