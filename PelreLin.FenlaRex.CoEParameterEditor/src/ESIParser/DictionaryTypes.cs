// Written for this build: the part's XML classes of the object dictionary of an EtherCAT slave description (data types
// and objects), read by ESIFileParser with XmlSerializer; only what the parser reads. The choice enums (ItemsChoiceType,
// ItemsChoiceType1) and flag enums are the part's own (GeneratedOthers.cs).
namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    using System;
    using System.Xml.Serialization;

    /// <summary>A data type: a base type with a size, and its sub items, array bounds or enumeration texts.</summary>
    [Serializable]
    public class DataTypeType
    {
        public string Name { get; set; }

        public string BaseType { get; set; }

        public int BitSize { get; set; }

        [XmlElement("ArrayInfo", typeof(ArrayInfoType))]
        [XmlElement("EnumInfo", typeof(EnumInfoType))]
        [XmlElement("SubItem", typeof(SubItemType))]
        public object[] Items { get; set; }
    }

    [Serializable]
    public class ArrayInfoType
    {
        public string LBound { get; set; }

        public string Elements { get; set; }
    }

    [Serializable]
    public class EnumInfoType
    {
        [XmlElement("Text")]
        public NameType[] Text { get; set; }

        public int Enum { get; set; }
    }

    /// <summary>A sub item of a record data type.</summary>
    [Serializable]
    public class SubItemType
    {
        public string SubIdx { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        public int BitSize { get; set; }

        public int BitOffs { get; set; }

        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultString", typeof(string))]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("MinValue", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName { get; set; }

        public SubItemTypeFlags Flags { get; set; }

        [XmlElement("Property")]
        public PropertyType[] Property { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class SubItemTypeFlags
    {
        public AccessType Access { get; set; }
    }

    /// <summary>The access of an object (RO, RW, WO), with the states it is restricted to.</summary>
    [Serializable]
    public class AccessType
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public class PropertyType
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <summary>An object of the dictionary.</summary>
    [Serializable]
    public class ObjectType
    {
        public ObjectTypeIndex Index { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        public string Type { get; set; }

        public int BitSize { get; set; }

        public ObjectInfoType Info { get; set; }

        public ObjectTypeFlags Flags { get; set; }

        [XmlArrayItem("Property", IsNullable = false)]
        public PropertyType[] Properties { get; set; }
    }

    /// <summary>The index of an object (e.g. "#x6040"); objects of a module may move with its slot.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ObjectTypeIndex
    {
        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ObjectTypeFlags
    {
        public AccessType Access { get; set; }

        public ObjectTypeFlagsPdoMapping PdoMapping { get; set; }

        [XmlIgnore]
        public bool PdoMappingSpecified { get; set; }
    }

    /// <summary>Default, minimum and maximum of an object (as data or as values), and those of its sub items by name.</summary>
    [Serializable]
    public class ObjectInfoType
    {
        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultString", typeof(string))]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MaxData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("MinData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("MinValue", typeof(string))]
        [XmlElement("SubItem", typeof(ObjectInfoTypeSubItem))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ObjectInfoTypeSubItem
    {
        public string Name { get; set; }

        public ObjectInfoType Info { get; set; }
    }
}
