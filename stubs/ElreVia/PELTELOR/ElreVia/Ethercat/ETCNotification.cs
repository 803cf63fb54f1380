// Stand-in of the host (IDE core) type ETCNotification: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The EtherCAT fieldbus plug-in's reactions to changes of the device tree (modules plugged into couplers, ...).</summary>
    public class ETCNotification
    {
        readonly uint _uiSlotPdoIncrement;

        /// <param name="uiSlotPdoIncrement">How far the process-data indexes of a module move from one slot to the next.</param>
        public ETCNotification(uint uiSlotPdoIncrement)
        {
            _uiSlotPdoIncrement = uiSlotPdoIncrement;
        }

        /// <summary>
        /// Works out the process data of the modules of the coupler: each object's index in the
        /// coupler is its module's index moved by the slot; the exclude lists stay as the modules
        /// give them.
        /// </summary>
        public void CalcModularProcessData(IDeviceObject couplerdevice, Dictionary<uint, ModularProcessDataObject> dictNewPDOItems)
        {
            foreach (ModularProcessDataObject pdo in dictNewPDOItems.Values)
                pdo.uiIndex = pdo.uiIndexWithoutSlot + (uint)pdo.Slot * _uiSlotPdoIncrement;
        }
    }
}
