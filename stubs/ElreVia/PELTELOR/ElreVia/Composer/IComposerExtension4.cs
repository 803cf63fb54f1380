// Stand-in of the host's application composer (an IDE core plug-in) type IComposerExtension4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A composer extension whose function block the generated environment holds: the composer declares one
    /// instance of <see cref="GetEnvironmentExtenderFB"/> per application in the environment's extender array
    /// and tells the extension its index.
    /// </summary>
    public interface IComposerExtension4 : IComposerExtension3
    {
        /// <summary>The type of the extender function block; null when the extension has none.</summary>
        string GetEnvironmentExtenderFB();

        /// <summary>The extender of the application <paramref name="gdApp"/> was declared at <paramref name="index"/> of the extender array.</summary>
        void OnEvironmentExtenderFBDeclared(Guid gdApp, int index);
    }
}
