// Stand-in of the host (IDE core) type IModuleSlotObject2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A slot object, second version.</summary>
    public interface IModuleSlotObject2 : IModuleSlotObject
    {
    }
}
