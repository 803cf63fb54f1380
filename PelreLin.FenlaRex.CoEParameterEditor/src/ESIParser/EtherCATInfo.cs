// Written for this build: the part's XML classes of the EtherCAT slave description (ESI) file, read by ESIFileParser with
// XmlSerializer; only the elements and attributes that the parser (and 210's patch, through the parsed modules) reads.
namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>The root of a description file: the vendor and its device and module descriptions.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EtherCATInfo
    {
        public VendorType Vendor { get; set; }

        public EtherCATInfoDescriptions Descriptions { get; set; }
    }

    [Serializable]
    public class VendorType
    {
        /// <summary>The vendor id as written in the file (e.g. "#x0000001D" or "29").</summary>
        public string Id { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptions
    {
        [XmlArrayItem("Device", IsNullable = false)]
        public EtherCATInfoDescriptionsDevice[] Devices { get; set; }

        [XmlArrayItem("Module", IsNullable = false)]
        public EtherCATInfoDescriptionsModule[] Modules { get; set; }
    }

    /// <summary>A device description.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptionsDevice : DeviceType
    {
    }

    [Serializable]
    public class DeviceType
    {
        public DeviceTypeType Type { get; set; }

        /// <summary>Earlier revisions this description also stands for.</summary>
        [XmlElement("HideType")]
        public DeviceTypeHideType[] HideType { get; set; }

        public InfoType Info { get; set; }

        [XmlElement("Profile")]
        public ProfileType[] Profile { get; set; }

        public DeviceTypeSlots Slots { get; set; }

        [XmlAttribute]
        public string Physics { get; set; }
    }

    [Serializable]
    public class DeviceTypeType
    {
        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public string RevisionNo { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeHideType
    {
        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public string RevisionNo { get; set; }
    }

    [Serializable]
    public class InfoType
    {
        public VendorSpecificType VendorSpecific { get; set; }
    }

    /// <summary>The vendor's own elements (e.g. the parameter categories), kept as they are.</summary>
    [Serializable]
    public class VendorSpecificType
    {
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }

    /// <summary>The slots of a modular device and their index increments (numbers as written: "#x10" or "16").</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeSlots
    {
        [XmlElement("Slot")]
        public SlotType[] Slot { get; set; }

        [XmlAttribute]
        public string MaxSlotCount { get; set; }

        [XmlAttribute]
        public string MaxSlotGroupCount { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }
    }

    [Serializable]
    public class SlotType
    {
        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlAttribute]
        public string MinInstances { get; set; }

        [XmlAttribute]
        public string MaxInstances { get; set; }

        [XmlAttribute]
        public string SlotGroup { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }
    }

    /// <summary>A text in one language (LcId, e.g. "1033").</summary>
    [Serializable]
    public class NameType
    {
        [XmlAttribute]
        public string LcId { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>The picture element a module class names (one of three).</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType2
    {
        Image16x14,
        ImageData16x14,
        ImageFile16x14,
    }

    /// <summary>A module description (a slot's module of a modular device).</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptionsModule : ModuleType
    {
    }

    [Serializable]
    public class ModuleType
    {
        public ModuleTypeType Type { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        public ProfileType Profile { get; set; }
    }

    [Serializable]
    public class ModuleTypeType
    {
        /// <summary>The module identity (e.g. "#x00010001").</summary>
        [XmlAttribute]
        public string ModuleIdent { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>A process data object of a module: its index and the objects it excludes.</summary>
    [Serializable]
    public class PdoType
    {
        public PdoTypeIndex Index { get; set; }

        [XmlElement("Exclude")]
        public PdoTypeExclude[] Exclude { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class PdoTypeIndex
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class PdoTypeExclude
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>The object dictionary of a device: inline (Dictionary) or in a file of its own (DictionaryFile).</summary>
    [Serializable]
    public class ProfileType
    {
        [XmlElement("Dictionary", typeof(DictionaryType))]
        [XmlElement("DictionaryFile", typeof(string))]
        public object Item { get; set; }
    }

    /// <summary>The root of a dictionary file.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EtherCATDict
    {
        public DictionaryType Dictionary { get; set; }
    }

    [Serializable]
    public class DictionaryType
    {
        [XmlArrayItem("DataType", IsNullable = false)]
        public DataTypeType[] DataTypes { get; set; }

        [XmlArrayItem("Object", IsNullable = false)]
        public ObjectType[] Objects { get; set; }
    }
}
