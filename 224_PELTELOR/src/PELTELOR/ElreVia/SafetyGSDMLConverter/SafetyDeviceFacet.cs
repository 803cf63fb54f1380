// The classes of the safety device description (SDD) schema: the part of the xsd-generated file that was not shipped
// with the part (its enums are), written for this build with the elements and attributes the SDD builder sets.
namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
    using System;
    using System.Xml.Serialization;

    [SerializableAttribute()]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public partial class safety_device_facet
    {
        public safety_device_facetInfo info;

        public safety_device_facetProtocol_info protocol_info;

        public safety_device_facetIo_structure io_structure;

        [XmlElement("parameters")]
        public params_facetType[] parameters;

        [XmlAttribute]
        public string name;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class safety_device_facetInfo
    {
        [XmlAttribute]
        public string file_id;

        [XmlAttribute]
        public string device_info;

        [XmlAttribute]
        public string creator_info;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class safety_device_facetProtocol_info
    {
        public safety_device_facetProtocol_infoProtocol_type protocol_type;

        [XmlElement("stack_params_info")]
        public safety_device_facetProtocol_infoBlob_section[] stack_params_info;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public uint protocol_params_facet;

        [XmlAttribute]
        public uint module_adr_param;

        [XmlIgnore]
        public bool module_adr_paramSpecified;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class safety_device_facetProtocol_infoProtocol_type
    {
        [XmlAttribute]
        public bool fail_safe;

        [XmlText]
        public uint Value;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class safety_device_facetProtocol_infoBlob_section
    {
        [XmlAttribute]
        public uint bit_offset;

        [XmlAttribute]
        public uint bit_length;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string type;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class safety_device_facetIo_structure
    {
        public io_sectionType inputs;

        public io_sectionType outputs;

        [XmlAttribute]
        public bool motorola;
    }

    [SerializableAttribute()]
    [XmlType]
    public partial class io_sectionType
    {
        [XmlElement("channel")]
        public channelType[] channel;

        [XmlAttribute]
        public uint bit_length;
    }

    [SerializableAttribute()]
    [XmlType]
    public partial class channelType
    {
        [XmlElement("channel")]
        public channelType[] channel;

        [XmlAttribute]
        public channelTypeType type;

        [XmlAttribute]
        public uint bit_offset;

        [XmlAttribute]
        public uint bit_length;

        [XmlAttribute]
        public uint elements;

        [XmlIgnore]
        public bool elementsSpecified;

        [XmlAttribute]
        public string logical_type;

        [XmlAttribute]
        public string description;
    }

    [SerializableAttribute()]
    [XmlType]
    public partial class params_facetType
    {
        [XmlElement("param")]
        public params_facetTypeParam[] param_list;

        public params_facetTypeCrc_info crc_info;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public uint blob_size;

        [XmlAttribute]
        public bool motorola;

        [XmlAttribute]
        public bool has_unit;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class params_facetTypeParam
    {
        [XmlElement("range", typeof(params_facetTypeParamRange))]
        [XmlElement("enum_value", typeof(params_facetTypeParamEnum_value))]
        public object[] Items;

        [XmlAttribute]
        public uint id;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string description;

        [XmlAttribute]
        public params_facetTypeParamType type;

        [XmlAttribute]
        public uint bit_offset;

        [XmlAttribute]
        public uint bit_length;

        [XmlAttribute]
        public string default_value;

        [XmlAttribute]
        public bool hide;

        [XmlAttribute]
        public bool read_only;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class params_facetTypeParamRange
    {
        [XmlAttribute]
        public long lower;

        [XmlAttribute]
        public long upper;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class params_facetTypeParamEnum_value
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public long value;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class params_facetTypeCrc_info
    {
        [XmlElement("blob_section")]
        public params_facetTypeCrc_infoBlob_section[] blob_section;

        [XmlAttribute]
        public uint start_value;

        [XmlAttribute]
        public uint polynom;

        [XmlAttribute]
        public uint bit_offset;

        [XmlAttribute]
        public uint bit_length;

        [XmlAttribute]
        public uint null_substitute;

        [XmlAttribute]
        public params_facetTypeCrc_infoModification modification;

        [XmlAttribute]
        public uint xor_mask;

        [XmlAttribute]
        public params_facetTypeCrc_infoDirection direction;
    }

    [SerializableAttribute()]
    [XmlType(AnonymousType = true)]
    public partial class params_facetTypeCrc_infoBlob_section
    {
        [XmlAttribute]
        public uint bit_offset;

        [XmlAttribute]
        public uint bit_length;
    }
}
