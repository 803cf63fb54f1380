// Written for this build: the part's object dictionary entry (IODItem of 037) as the description parser and the startup
// parameter list fill it; only the members its callers use.
namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    using System;
    using System.Collections.Generic;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    /// <summary>
    /// One object (sub index 0) or sub item of the object dictionary: its address, type, limits, default, access, the
    /// categories it is shown in, its enumeration texts and (for a module's object) the slot it was moved for.
    /// </summary>
    public class ODItem : IODItem
    {
        public uint Index { get; set; }

        public ushort SubIndex { get; set; }

        /// <summary>The size in bits.</summary>
        public uint Size { get; set; }

        public string Name { get; set; } = string.Empty;

        /// <summary>The IEC type name (e.g. "UINT", "STRING(8)"); empty when the description names none.</summary>
        public string DataType { get; set; } = string.Empty;

        public string MinValue { get; set; }

        public string MaxValue { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>The access as the description writes it, in upper case (e.g. "RO", "RW").</summary>
        public string Flags { get; set; } = string.Empty;

        public string Comment { get; set; } = string.Empty;

        /// <summary>The value of an entry of the startup list (IEC text).</summary>
        public string Value { get; set; }

        public IList<int> CategoryIdList { get; set; } = new List<int>();

        public bool IsMappable { get; set; }

        public bool IsWritable { get; set; }

        public bool DependsOnSlot { get; set; }

        public bool DependsOnSlotGroup { get; set; }

        /// <summary>The enumeration texts by value (the same dictionary as <see cref="EnumTexts"/>).</summary>
        public Dictionary<int, string> EnumTextList { get; set; } = new Dictionary<int, string>();

        /// <summary>The position of the value among the enumeration texts (-1: none), carried to a startup entry made from the item.</summary>
        public int EnumIndex { get; set; } = -1;

        public IDictionary<int, string> EnumTexts
        {
            get { return EnumTextList; }
        }

        public IList<IODItem> SubItems { get; } = new List<IODItem>();

        public Guid DeviceObjectGuid { get; set; }

        public uint SlotIndexIncrement { get; set; }

        public uint SlotPdoIncrement { get; set; }

        public uint DefaultIndex { get; set; }

        public int ConnectorId { get; set; }
    }
}
