// Written for this build: the slot data of a modular device as the description parser reads it from the Slots element
// (numbers already converted); only the members its callers use.
namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    /// <summary>The device-wide slot settings; a slot starts with these increments.</summary>
    public class SlotsData
    {
        public uint MaxSlotCount { get; set; }

        public uint MaxSlotGroupCount { get; set; }

        /// <summary>How far a PDO index moves per slot (the description's default is 1).</summary>
        public uint SlotPdoIncrement { get; set; } = 1;

        public uint SlotGroupPdoIncrement { get; set; }

        /// <summary>How far an object index moves per slot (the description's default is 16).</summary>
        public uint SlotIndexIncrement { get; set; } = 0x10;

        public uint SlotGroupIndexIncrement { get; set; }
    }

    /// <summary>One slot: its name, how many modules it takes and its index increments.</summary>
    public class SlotData
    {
        public string SlotName { get; set; }

        public uint MinInstances { get; set; }

        public uint MaxInstances { get; set; }

        public uint SlotGroup { get; set; }

        public uint SlotPdoIncrement { get; set; }

        public uint SlotGroupPdoIncrement { get; set; }

        public uint SlotIndexIncrement { get; set; }

        public uint SlotGroupIndexIncrement { get; set; }
    }
}
