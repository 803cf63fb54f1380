// Stand-in of the host (IDE core) type ISharedMultipleInstancesProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Gives one shared instance of each type that implements T.</summary>
    public interface ISharedMultipleInstancesProvider<T>
    {
        IEnumerable<T> Value { get; }

        IEnumerable<Guid> TypeGuids { get; }
    }
}
