// Stand-in of the host (IDE core) type ISlotInstance2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A slot of a module instance, second version: the slot object.</summary>
    public interface ISlotInstance2 : ISlotInstance
    {
        Guid InstanceGuid { get; }
    }
}
