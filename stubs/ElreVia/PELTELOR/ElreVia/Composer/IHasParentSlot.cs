// Stand-in of the host (IDE core) type IHasParentSlot: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An object that lies in a slot of a module instance.</summary>
    public interface IHasParentSlot
    {
        /// <summary>The slot object it lies in; null when it lies in none.</summary>
        IModuleSlotObject ParentSlotObject { get; }
    }
}
