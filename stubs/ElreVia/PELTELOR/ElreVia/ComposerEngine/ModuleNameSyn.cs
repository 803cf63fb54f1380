// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleNameSyn: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The name of a module as written.</summary>
    public class ModuleNameSyn : IModuleNameSyn
    {
        public ModuleNameSyn(string stName)
        {
            Name = stName;
        }

        public string Name { get; }
    }
}
