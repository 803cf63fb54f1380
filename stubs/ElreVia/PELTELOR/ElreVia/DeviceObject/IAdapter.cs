// Stand-in of the host (IDE core) type IAdapter: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An adapter of a connector: the slots modules plug into.</summary>
    public interface IAdapter
    {
        /// <summary>The object guids of the modules plugged into the adapter (Guid.Empty for an empty slot).</summary>
        Guid[] Modules { get; }
    }
}
