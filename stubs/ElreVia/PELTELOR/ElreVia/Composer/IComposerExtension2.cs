// Stand-in of the host's application composer (an IDE core plug-in) type IComposerExtension2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A composer extension with a prefix for its sections and access to the composer's helpers.</summary>
    public interface IComposerExtension2 : IComposerExtension
    {
        /// <summary>The prefix of the extension's sections in a module declaration (e.g. "alg" for "alg.Alarm").</summary>
        string ExtensionPrefix { get; }

        /// <summary>The composer hands its helpers to each extension once, before it uses the extension.</summary>
        void SetComposerHelperClass(IComposerHelper helperClass);
    }
}
