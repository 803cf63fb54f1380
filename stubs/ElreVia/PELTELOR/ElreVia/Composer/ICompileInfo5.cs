// Stand-in of the host's application composer (an IDE core plug-in) type ICompileInfo5: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The compile information of the composer, fifth version.</summary>
    public interface ICompileInfo5 : ICompileInfo4
    {
        /// <summary><see cref="ICompileInfo.ImplementsInterface"/> as seen from the application.</summary>
        bool ImplementsInterface(IDecl3 fb, IDecl itf, Guid gdApp);
    }
}
