// Stand-in of the host's application composer (an IDE core plug-in) type IDecl3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A declaration, third version.</summary>
    public interface IDecl3 : IDecl
    {
    }
}
