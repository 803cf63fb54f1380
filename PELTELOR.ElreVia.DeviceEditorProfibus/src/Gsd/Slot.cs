// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (a slot of a GSD file's slot definition).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// A slot of a modular slave (Slot(n) = "name" default range-or-list in a SlotDefinition block): the modules (by
    /// reference number) it takes, either the list lValues or the range lMin..lMax, and its default module.
    /// </summary>
    public class Slot
    {
        public int nSlotNumber;
        public string stSlotName;
        public long lDefaultModule;
        public long lMin;
        public long lMax;
        /// <summary>The modules the slot takes when they are given as a list; null for a range.</summary>
        public long[] lValues;
    }
}
