// Stand-in of the host (IDE core) type IAnyInstanceProvider : a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Creates an instance of any type with the given guid that implements T.</summary>
    public interface IAnyInstanceProvider<T>
    {
        /// <summary>The new instance, or null when no such type is loaded.</summary>
        T TryCreate(Guid typeGuid);

        /// <summary>A new instance of the loaded type with the guid; throws when there is none.</summary>
        T Create(Guid typeGuid);
    }
}
