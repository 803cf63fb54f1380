// Stand-in of the host's application composer (an IDE core plug-in) type ISlotInstance: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A slot of a module instance: the instances connected to it.</summary>
    public interface ISlotInstance
    {
        /// <summary>The id of the slot (of its declaration).</summary>
        string SlotId { get; }

        IList<IModuleConnection> Modules { get; }
    }
}
