// Stand-in of the host's application composer (an IDE core plug-in) type ICompileInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The declarations of the applications as the composer sees them (read from the precompiled model).</summary>
    public interface ICompileInfo
    {
        /// <summary>The declaration (POU, interface) of that name as seen from the object; null when there is none.</summary>
        IDecl FindDeclaration(int nProj, Guid gdObject, string stName);

        /// <summary>Whether the function block implements the interface (itself or through the blocks it extends).</summary>
        bool ImplementsInterface(IDecl fb, IDecl itf);
    }
}
