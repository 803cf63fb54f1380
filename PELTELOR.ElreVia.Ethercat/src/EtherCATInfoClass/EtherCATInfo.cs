// Written for this build: the EtherCAT plug-in's XML classes of the slave description (ESI) file, read with XmlSerializer by
// XMLFileHelper and by the description converter; only the elements and attributes their code reads (schema of the public
// EtherCATInfo format).
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    using System;
    using System.Xml.Serialization;

    /// <summary>The root of a description file: the vendor and its device and module descriptions.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EtherCATInfo
    {
        public EtherCATInfoVendor Vendor { get; set; }

        public EtherCATInfoDescriptions Descriptions { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoVendor
    {
        /// <summary>The vendor id as written in the file (e.g. "#x00000002" or "2").</summary>
        public string Id { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptions
    {
        [XmlArrayItem("Group", IsNullable = false)]
        public EtherCATInfoDescriptionsGroup[] Groups { get; set; }

        [XmlArrayItem("Device", IsNullable = false)]
        public EtherCATInfoDescriptionsDevice[] Devices { get; set; }

        [XmlArrayItem("Module", IsNullable = false)]
        public EtherCATInfoDescriptionsModule[] Modules { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptionsGroup
    {
        public string Type { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }
    }

    /// <summary>A text in one language (LcId: the Windows locale id, e.g. "1033").</summary>
    [Serializable]
    public class NameType
    {
        [XmlAttribute]
        public string LcId { get; set; }

        [XmlText]
        public string Value { get; set; }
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
        /// <summary>"YY", "KK", ...: the physics of the ports.</summary>
        [XmlAttribute]
        public string Physics { get; set; }

        public DeviceTypeType Type { get; set; }

        /// <summary>Earlier revisions this description also stands for.</summary>
        [XmlElement("HideType")]
        public DeviceTypeHideType[] HideType { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        public string GroupType { get; set; }

        [XmlElement("Profile")]
        public DeviceTypeProfile[] Profile { get; set; }

        [XmlElement("Fmmu")]
        public DeviceTypeFmmu[] Fmmu { get; set; }

        [XmlElement("Sm")]
        public DeviceTypeSm[] Sm { get; set; }

        [XmlElement("Su")]
        public DeviceTypeSu[] Su { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        public MailboxType Mailbox { get; set; }

        public DeviceTypeDC Dc { get; set; }

        public DeviceTypeSlots Slots { get; set; }

        public DeviceTypeEeprom Eeprom { get; set; }

        public DeviceTypeInfo Info { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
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

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>A fieldbus memory management unit: its direction (Outputs, Inputs, MBoxState) and the sync manager / sync unit it maps.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeFmmu
    {
        [XmlAttribute]
        public string Sm { get; set; }

        [XmlAttribute]
        public string Su { get; set; }

        [XmlAttribute]
        public string OpOnly { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>A sync manager: its type (MBoxOut, MBoxIn, Outputs, Inputs), start address, default size and control byte.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeSm
    {
        [XmlAttribute]
        public string MinSize { get; set; }

        [XmlAttribute]
        public string MaxSize { get; set; }

        [XmlAttribute]
        public string DefaultSize { get; set; }

        [XmlAttribute]
        public string StartAddress { get; set; }

        [XmlAttribute]
        public string ControlByte { get; set; }

        [XmlAttribute]
        public string Enable { get; set; }

        [XmlAttribute]
        public string OpOnly { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeSu
    {
        [XmlAttribute]
        public string SeparateSu { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeInfo
    {
        public string IdentificationAdo { get; set; }

        public bool IdentificationReg134 { get; set; }

        [XmlIgnore]
        public bool IdentificationReg134Specified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeProfile : ProfileType
    {
    }

    /// <summary>
    /// A device profile: its number and additional info, its channels (a count or one info per channel), its object dictionary
    /// (in the file or a file of its own) and its diagnosis messages (in the file or files of their own).
    /// </summary>
    [Serializable]
    public class ProfileType
    {
        public int ProfileNo { get; set; }

        [XmlIgnore]
        public bool ProfileNoSpecified { get; set; }

        public int AddInfo { get; set; }

        [XmlIgnore]
        public bool AddInfoSpecified { get; set; }

        [XmlElement("ChannelCount", typeof(int))]
        [XmlElement("ChannelInfo", typeof(ProfileTypeChannelInfo))]
        public object[] Items { get; set; }

        [XmlElement("Dictionary", typeof(DictionaryType))]
        [XmlElement("DictionaryFile", typeof(string))]
        public object Item { get; set; }

        [XmlElement("DiagFile", typeof(string))]
        [XmlElement("DiagMessages", typeof(DiagnosticsType))]
        public object[] Items1 { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ProfileTypeChannelInfo
    {
        public int ProfileNo { get; set; }

        public int AddInfo { get; set; }

        [XmlIgnore]
        public bool AddInfoSpecified { get; set; }
    }

    [Serializable]
    public class DiagnosticsType
    {
        [XmlElement("DiagMessage")]
        public DiagnosticsTypeDiagMessage[] DiagMessage { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DiagnosticsTypeDiagMessage
    {
        public string TextId { get; set; }

        [XmlElement("MessageText")]
        public NameType[] MessageText { get; set; }
    }

    /// <summary>The object dictionary: data types and objects.</summary>
    [Serializable]
    public class DictionaryType
    {
        [XmlArrayItem("DataType", IsNullable = false)]
        public DataTypeType[] DataTypes { get; set; }

        [XmlArrayItem("Object", IsNullable = false)]
        public ObjectType[] Objects { get; set; }
    }

    /// <summary>The root of an object dictionary kept in a file of its own.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EtherCATDict
    {
        public DictionaryType Dictionary { get; set; }
    }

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

        public string Enum { get; set; }
    }

    /// <summary>A member of a structured data type.</summary>
    [Serializable]
    public class SubItemType
    {
        public string SubIdx { get; set; }

        public string Name { get; set; }

        [XmlElement("DisplayName")]
        public NameType[] DisplayName { get; set; }

        public string Type { get; set; }

        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        public int BitSize { get; set; }

        public int BitOffs { get; set; }

        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("MinValue", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName { get; set; }

        public SubItemTypeFlags Flags { get; set; }
    }

    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        DefaultData,
        DefaultValue,
        MaxValue,
        MinValue,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class SubItemTypeFlags
    {
        public AccessType Access { get; set; }

        public SubItemTypeFlagsPdoMapping PdoMapping { get; set; }

        [XmlIgnore]
        public bool PdoMappingSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public enum SubItemTypeFlagsPdoMapping
    {
        T,
        R,
        TR,
        RT,
        t,
        r,
        tr,
        rt,
    }

    /// <summary>Access rights as written ("ro", "rw", "wo", ...).</summary>
    [Serializable]
    public class AccessType
    {
        [XmlAttribute]
        public string WriteRestrictions { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>An object of the dictionary.</summary>
    [Serializable]
    public class ObjectType
    {
        public IndexType Index { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        public string Type { get; set; }

        public int BitSize { get; set; }

        public ObjectInfoType Info { get; set; }

        public ObjectTypeFlags Flags { get; set; }
    }

    /// <summary>An index ("#x6000"), and whether it moves with the slot (group) of a module.</summary>
    [Serializable]
    public class IndexType
    {
        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlIgnore]
        public bool DependOnSlotSpecified { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlIgnore]
        public bool DependOnSlotGroupSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>The values of an object or of a member (default, limits, the members' infos).</summary>
    [Serializable]
    public class ObjectInfoType
    {
        public string DisplayName { get; set; }

        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("MinValue", typeof(string))]
        [XmlElement("SubItem", typeof(ObjectInfoTypeSubItem))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName { get; set; }
    }

    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        DefaultData,
        DefaultValue,
        MaxValue,
        MinValue,
        SubItem,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ObjectInfoTypeSubItem
    {
        public string Name { get; set; }

        public ObjectInfoType Info { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ObjectTypeFlags
    {
        public AccessType Access { get; set; }

        /// <summary>The attribute word of a servo drive parameter (SoE).</summary>
        public string Attribute { get; set; }

        public ObjectTypeFlagsPdoMapping PdoMapping { get; set; }

        [XmlIgnore]
        public bool PdoMappingSpecified { get; set; }

        public ObjectTypeFlagsSdoAccess SdoAccess { get; set; }

        [XmlIgnore]
        public bool SdoAccessSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public enum ObjectTypeFlagsPdoMapping
    {
        T,
        R,
        TR,
        RT,
        t,
        r,
        tr,
        rt,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public enum ObjectTypeFlagsSdoAccess
    {
        SubIndexAccess,
        CompleteAccess,
    }

    /// <summary>A process data object: its index, name, entries, exclusions and where it goes (sync manager, sync unit).</summary>
    [Serializable]
    public class PdoType
    {
        [XmlAttribute]
        public bool Fixed { get; set; }

        [XmlIgnore]
        public bool FixedSpecified { get; set; }

        [XmlAttribute]
        public bool Mandatory { get; set; }

        [XmlIgnore]
        public bool MandatorySpecified { get; set; }

        [XmlAttribute]
        public bool Virtual { get; set; }

        [XmlIgnore]
        public bool VirtualSpecified { get; set; }

        [XmlAttribute]
        public int Sm { get; set; }

        [XmlIgnore]
        public bool SmSpecified { get; set; }

        [XmlAttribute]
        public int Su { get; set; }

        [XmlIgnore]
        public bool SuSpecified { get; set; }

        [XmlAttribute]
        public int OSMin { get; set; }

        [XmlIgnore]
        public bool OSMinSpecified { get; set; }

        [XmlAttribute]
        public int OSMax { get; set; }

        [XmlIgnore]
        public bool OSMaxSpecified { get; set; }

        [XmlAttribute]
        public int OSIndexInc { get; set; }

        [XmlAttribute]
        public bool OverwrittenByModule { get; set; }

        [XmlIgnore]
        public bool OverwrittenByModuleSpecified { get; set; }

        public IndexType Index { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Exclude")]
        public PdoTypeExclude[] Exclude { get; set; }

        [XmlElement("Entry")]
        public PdoTypeEntry[] Entry { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class PdoTypeExclude
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class PdoTypeEntry
    {
        public IndexType Index { get; set; }

        public string SubIndex { get; set; }

        public int BitLen { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        public PdoTypeEntryDataType DataType { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class PdoTypeEntryDataType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>The mailbox protocols of a device.</summary>
    [Serializable]
    public class MailboxType
    {
        public MailboxTypeAoE AoE { get; set; }

        public MailboxTypeEoE EoE { get; set; }

        public MailboxTypeCoE CoE { get; set; }

        public MailboxTypeFoE FoE { get; set; }

        public MailboxTypeSoE SoE { get; set; }

        public MailboxTypeVoE VoE { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class MailboxTypeAoE
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class MailboxTypeEoE
    {
        [XmlAttribute]
        public bool IP { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class MailboxTypeCoE
    {
        [XmlElement("InitCmd")]
        public MailboxTypeCoEInitCmd[] InitCmd { get; set; }

        [XmlAttribute]
        public bool SdoInfo { get; set; }

        [XmlIgnore]
        public bool SdoInfoSpecified { get; set; }

        [XmlAttribute]
        public bool PdoAssign { get; set; }

        [XmlAttribute]
        public bool PdoConfig { get; set; }

        [XmlAttribute]
        public bool CompleteAccess { get; set; }

        [XmlIgnore]
        public bool CompleteAccessSpecified { get; set; }

        [XmlAttribute]
        public bool DiagHistory { get; set; }

        [XmlIgnore]
        public bool DiagHistorySpecified { get; set; }
    }

    /// <summary>A start-up command of the CoE protocol: transition, index, sub-index, data.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class MailboxTypeCoEInitCmd
    {
        [XmlElement("Transition")]
        public string[] Transition { get; set; }

        public string Index { get; set; }

        public string SubIndex { get; set; }

        public string Data { get; set; }

        public string Comment { get; set; }

        [XmlAttribute]
        public bool CompleteAccess { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class MailboxTypeFoE
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class MailboxTypeSoE
    {
        [XmlAttribute]
        public int ChannelCount { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class MailboxTypeVoE
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDC
    {
        [XmlElement("OpMode")]
        public DeviceTypeDCOpMode[] OpMode { get; set; }
    }

    /// <summary>A distributed clock mode: activation word, cycle and shift times of the sync signals, synchronous sync managers.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDCOpMode
    {
        public string Name { get; set; }

        public string Desc { get; set; }

        public string AssignActivate { get; set; }

        public DeviceTypeDCOpModeCycleTimeSync0 CycleTimeSync0 { get; set; }

        public DeviceTypeDCOpModeShiftTimeSync0 ShiftTimeSync0 { get; set; }

        public DeviceTypeDCOpModeShiftTimeSync1 ShiftTimeSync1 { get; set; }

        public DeviceTypeDCOpModeCycleTimeSync1 CycleTimeSync1 { get; set; }

        [XmlElement("Sm")]
        public DeviceTypeDCOpModeSM[] Sm { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDCOpModeCycleTimeSync0
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDCOpModeCycleTimeSync1
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDCOpModeShiftTimeSync0
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlAttribute]
        public bool Input { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDCOpModeShiftTimeSync1
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDCOpModeSM
    {
        [XmlAttribute]
        public int No { get; set; }

        [XmlElement("Pdo")]
        public DeviceTypeDCOpModeSMPdo[] Pdo { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeDCOpModeSMPdo
    {
        [XmlAttribute]
        public int OSFac { get; set; }

        [XmlIgnore]
        public bool OSFacSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>The slots of a modular device, their increments, PDO groups and slot group names.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeSlots
    {
        [XmlAttribute]
        public string MaxSlotCount { get; set; }

        [XmlAttribute]
        public string MaxSlotGroupCount { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }

        [XmlElement("Slot")]
        public SlotType[] Slot { get; set; }

        [XmlElement("ModulePdoGroup")]
        public DeviceTypeSlotsModulePdoGroup[] ModulePdoGroup { get; set; }

        [XmlElement("SlotGroupData")]
        public DeviceTypeSlotsSlotGroupData[] SlotGroupData { get; set; }
    }

    [Serializable]
    public class SlotType
    {
        [XmlAttribute]
        public string MinInstances { get; set; }

        [XmlAttribute]
        public string MaxInstances { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroup { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("ModuleIdent", typeof(SlotTypeModuleIdent))]
        [XmlElement("ModuleClass", typeof(SlotTypeModuleClass))]
        public object[] Items { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class SlotTypeModuleIdent
    {
        [XmlAttribute]
        public bool Default { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class SlotTypeModuleClass
    {
        public string Class { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeSlotsModulePdoGroup
    {
        [XmlAttribute]
        public int Alignment { get; set; }

        [XmlIgnore]
        public bool AlignmentSpecified { get; set; }

        [XmlAttribute]
        public string RxPdo { get; set; }

        [XmlAttribute]
        public string TxPdo { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeSlotsSlotGroupData
    {
        [XmlAttribute]
        public string SlotGroup { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }
    }

    /// <summary>The EEPROM: its size and configuration data (or its whole data).</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DeviceTypeEeprom
    {
        [XmlElement("BootStrap", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("ByteSize", typeof(string))]
        [XmlElement("ConfigData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("Data", typeof(byte[]), DataType = "hexBinary")]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType2[] ItemsElementName { get; set; }

        [XmlAttribute]
        public bool AssignToPdi { get; set; }

        [XmlIgnore]
        public bool AssignToPdiSpecified { get; set; }
    }

    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType2
    {
        BootStrap,
        ByteSize,
        ConfigData,
        Data,
    }

    /// <summary>A module description (of a slot of a modular device).</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EtherCATInfoDescriptionsModule
    {
        public ModuleTypeType Type { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        [XmlElement("SafetyParaMapping")]
        public PdoType[] SafetyParaMapping { get; set; }

        public MailboxType Mailbox { get; set; }

        public ProfileType Profile { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ModuleTypeType
    {
        [XmlAttribute]
        public string ModuleIdent { get; set; }

        [XmlAttribute]
        public string ModuleClass { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
