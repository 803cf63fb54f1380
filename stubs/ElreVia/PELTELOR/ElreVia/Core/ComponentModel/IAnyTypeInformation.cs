// Stand-in of the host (IDE core) type IAnyTypeInformation : a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injected for InjectAnyTypeInformation: the plug-in types by guid.</summary>
    public interface IAnyTypeInformation
    {
        Type GetType(Guid typeGuid);

        /// <summary>The loaded type with the guid, or null.</summary>
        Type TryGetType(Guid typeGuid);

        TypeInformation GetTypeInformation(Guid typeGuid);
    }
}
