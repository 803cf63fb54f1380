// Stand-in of the host (IDE core) type IMultipleInstancesProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Creates new instances of all types that implement T.</summary>
    public interface IMultipleInstancesProvider<T>
    {
        IEnumerable<T> Create();

        /// <summary>A new instance of the first such type, or default(T) when there is none.</summary>
        T CreateFirst();

        IEnumerable<Guid> TypeGuids { get; }
    }
}
