// Stand-in of the host's application composer (an IDE core plug-in) type IModuleNameSyn: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The name of a module as written in its declaration.</summary>
    public interface IModuleNameSyn
    {
        string Name { get; }
    }
}
