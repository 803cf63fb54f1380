// Stand-in of the host's application composer (an IDE core plug-in) type IExtensionDecl: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What an extension made from a module's declaration (<see cref="IExtensionDeclCreator"/>).</summary>
    public interface IExtensionDecl
    {
        string Id { get; }
    }
}
