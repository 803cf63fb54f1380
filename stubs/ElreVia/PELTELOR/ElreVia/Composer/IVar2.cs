// Stand-in of the host's application composer (an IDE core plug-in) type IVar2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A variable, second version: its type.</summary>
    public interface IVar2 : IVar
    {
        IVarType TypeCI(ICompileInfo ci);
    }
}
