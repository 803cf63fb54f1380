// Stand-in of the host's application composer (an IDE core plug-in) type IComposerExtension3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A composer extension, third version.</summary>
    public interface IComposerExtension3 : IComposerExtension2
    {

        /// <summary>The objects the extension adds to the script object of the module instance (null or empty: none).</summary>
        System.Collections.Generic.IEnumerable<object> GetScriptObjectExtender(IModuleInstanceObject mio);

        /// <summary>The objects the extension adds to the script object of the module (null or empty: none).</summary>
        System.Collections.Generic.IEnumerable<object> GetScriptModuleExtender(IModule md);
    }
}
