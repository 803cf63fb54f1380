// Written for this build: the EtherCAT plug-in's slot data of a modular slave (from the description's Slots element, read by
// XMLFileHelper): increments of indexes and PDOs per slot and slot group, the slots, the module PDO groups.
namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The device-wide data of the slots.</summary>
    public class SlotsData
    {
        public uint uiMaxSlotCount;
        public uint uiMaxSlotGroupCount;
        public uint uiSlotPdoIncrement;
        public uint uiSlotGroupPdoIncrement;
        public uint uiSlotIndexIncrement;
        public uint uiSlotGroupIndexIncrement;
    }

    /// <summary>A slot: its instances, increments (the device's unless it gives its own), slot group and name.</summary>
    public class SlotData
    {
        public uint uiMinInstances;
        public uint uiMaxInstances;
        public uint uiSlotPdoIncrement;
        public uint uiSlotGroupPdoIncrement;
        public uint uiSlotIndexIncrement;
        public uint uiSlotGroupIndexIncrement;
        /// <summary>The slot group (uint.MaxValue: none).</summary>
        public uint uiSlotGroup = uint.MaxValue;
        public string stSlotName = string.Empty;
    }

    /// <summary>The name of a slot group (it replaces "[SG]" in the names of the modules' objects).</summary>
    public class SlotGroupData
    {
        public uint uiSlotGroup;
        public string stSlotName = string.Empty;
    }

    /// <summary>A group of module PDOs: the PDOs that start it and their alignment.</summary>
    public class ModulePdoGroup
    {
        public uint uiAlignment;
        public ushort usRxPdo;
        public ushort usTxPdo;
    }
}
