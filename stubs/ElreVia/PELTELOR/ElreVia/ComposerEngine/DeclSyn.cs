// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type DeclSyn: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The header of a module declaration: MODULE name [IMPLEMENTED_BY fb].</summary>
    public class DeclSyn : IDeclSyn
    {
        public DeclSyn(string stModuleName, ISourcePos pos)
        {
            ModuleName = new ModuleNameSyn(stModuleName);
            Pos = pos;
        }

        public IModuleNameSyn ModuleName { get; }

        public ISourcePos Pos { get; }
    }
}
