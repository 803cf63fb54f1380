// Stand-in of the host's application composer (an IDE core plug-in) type IExtensionDeclCreator: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Makes an extension declaration from the analysed module declaration.</summary>
    public interface IExtensionDeclCreator
    {
        string Id { get; }

        /// <summary>The extension declaration; null when the module declares nothing for the extension.</summary>
        IExtensionDecl Read(IMDecl mdclFull);
    }
}
