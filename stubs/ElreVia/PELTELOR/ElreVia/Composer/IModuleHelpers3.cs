// Stand-in of the host's application composer (an IDE core plug-in) type IModuleHelpers3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Helpers of the composer around modules and module instances, third version.</summary>
    public interface IModuleHelpers3 : IModuleHelpers2
    {
        /// <summary>The application the toplevel instance above the instance object generates into; Guid.Empty when it has none.</summary>
        Guid GetToplevelHome(IModuleInstanceObject mio);
    }
}
