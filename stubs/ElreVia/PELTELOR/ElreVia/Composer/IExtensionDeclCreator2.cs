// Stand-in of the host's application composer (an IDE core plug-in) type IExtensionDeclCreator2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An extension declaration creator that reads with the compile information.</summary>
    public interface IExtensionDeclCreator2 : IExtensionDeclCreator
    {
        IExtensionDecl Read(int nPrimaryProject, ICompileInfo ci, IMDecl mdclFull);
    }
}
