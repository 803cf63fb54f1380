// Stand-in of the host's application composer (an IDE core plug-in) type IDeclSyn: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The header of a module declaration as written.</summary>
    public interface IDeclSyn
    {
        IModuleNameSyn ModuleName { get; }

        ISourcePos Pos { get; }
    }
}
