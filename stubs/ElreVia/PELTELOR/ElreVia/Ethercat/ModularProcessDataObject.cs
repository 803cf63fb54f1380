// Stand-in of the host (IDE core) type ModularProcessDataObject: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>A process-data object of a module plugged into a slot of a modular EtherCAT slave (coupler).</summary>
    public class ModularProcessDataObject
    {
        public ModularProcessDataObject(ECATPdoType pdoType, uint uiIndexOfModule, int nSlot, IEnumerable<uint> exclude)
        {
            PdoType = pdoType;
            uiIndexWithoutSlot = uiIndexOfModule;
            Slot = nSlot;
            Exclude = new List<uint>(exclude);
        }

        public ECATPdoType PdoType { get; }

        /// <summary>The slot of the module (0 for the first).</summary>
        public int Slot { get; }

        /// <summary>The index in the coupler (the module's index moved by its slot).</summary>
        public uint uiIndex;

        /// <summary>The index the module's description gives.</summary>
        public uint uiIndexWithoutSlot;

        /// <summary>The indexes of the objects that can't be assigned together with this one.</summary>
        public List<uint> Exclude;
    }
}
