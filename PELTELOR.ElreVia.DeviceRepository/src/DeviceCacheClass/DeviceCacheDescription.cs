// Written for this build: the classes of the device cache file (devicecache.xml) that 176 serializes, which were not shipped
// (its DeviceCacheClass.cs holds only three enums). A cached device is written in the element names of a device description,
// so that the cache is read back by the part's own description reader (DeviceDescriptionFile.ReadDeviceDescription).
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass
{
    /// <summary>The device cache of one repository source: one entry per installed device description.</summary>
    [XmlRoot("DeviceCacheDescription")]
    public class DeviceCacheDescription
    {
        [XmlElement("Devices")]
        public DeviceCacheDescriptionDevices[] Devices;
    }

    /// <summary>One cached device description, in the order the description reader needs (strings and files, then the device).</summary>
    public class DeviceCacheDescriptionDevices
    {
        [XmlElement("Strings")]
        public DeviceCacheDescriptionDevicesStrings[] Strings;

        [XmlElement("Files")]
        public DeviceCacheDescriptionDevicesFiles Files;

        [XmlElement("Device")]
        public DeviceCacheDescriptionDevicesDevice Device;

        [XmlArray("Modules")]
        [XmlArrayItem("Module")]
        public DeviceCacheDescriptionDevicesModule[] Modules;

        [XmlElement("ImportPluginVersion")]
        public DeviceCacheDescriptionDevicesImportPluginVersion ImportPluginVersion;

        [XmlElement("ExternalConverterPluginVersion")]
        public DeviceCacheDescriptionDevicesExternalConverterPluginVersion ExternalConverterPluginVersion;
    }

    public class DeviceCacheDescriptionDevicesImportPluginVersion
    {
        [XmlAttribute("DevDescInvalid")]
        public bool DevDescInvalid;

        [XmlText]
        public string Value;
    }

    public class DeviceCacheDescriptionDevicesExternalConverterPluginVersion
    {
        [XmlAttribute("DevDescInvalid")]
        public bool DevDescInvalid;

        [XmlText]
        public string Value;
    }

    public class DeviceCacheDescriptionDevicesStrings
    {
        [XmlAttribute("namespace")]
        public string @namespace;

        [XmlElement("Language")]
        public DeviceCacheDescriptionDevicesStringsLanguage[] Language;
    }

    public class DeviceCacheDescriptionDevicesStringsLanguage
    {
        [XmlAttribute("lang")]
        public string lang;

        [XmlElement("String")]
        public DeviceCacheDescriptionDevicesStringsLanguageString[] String;
    }

    public class DeviceCacheDescriptionDevicesStringsLanguageString
    {
        [XmlAttribute("identifier")]
        public string identifier;

        [XmlText]
        public string Value;
    }

    public class DeviceCacheDescriptionDevicesFiles
    {
        [XmlAttribute("namespace")]
        public string @namespace;

        [XmlElement("Language")]
        public DeviceCacheDescriptionDevicesFilesLanguage[] Language;
    }

    public class DeviceCacheDescriptionDevicesFilesLanguage
    {
        [XmlAttribute("lang")]
        public string lang;

        [XmlElement("File")]
        public FileType[] File;
    }

    /// <summary>A file of the description's file table: a local file under an identifier.</summary>
    public class FileType
    {
        [XmlAttribute("identifier")]
        public string identifier;

        [XmlAttribute("fileref")]
        public FileTypeFileref fileref;

        [XmlElement("LocalFile")]
        public string Item;
    }

    public class StringRefType
    {
        [XmlAttribute("name")]
        public string name;

        [XmlText]
        public string Value;
    }

    public class FileRefType
    {
        [XmlAttribute("name")]
        public string name;

        [XmlText]
        public string Value;
    }

    public class CustomType
    {
        [XmlAnyElement]
        public XmlElement[] Any;
    }

    public class DeviceCacheDescriptionDevicesDevice
    {
        [XmlAttribute("hideInCatalogue")]
        public bool hideInCatalogue;

        [XmlElement("DeviceIdentification")]
        public DeviceCacheDescriptionDevicesDeviceDeviceIdentification DeviceIdentification;

        [XmlElement("DeviceInfo")]
        public DeviceCacheDescriptionDevicesDeviceDeviceInfo DeviceInfo;

        [XmlArray("Functional")]
        [XmlArrayItem("ChildObject", typeof(ChildObjectType))]
        [XmlArrayItem("Attribute", typeof(DeviceCacheDescriptionDevicesDeviceAttribute))]
        public object[] Functional;

        [XmlArray("CompatibleVersions")]
        [XmlArrayItem("Version")]
        public string[] CompatibleVersions;

        [XmlElement("DependentDevice")]
        public DeviceCacheDescriptionDevicesDeviceDependentDevice DependentDevice;

        [XmlElement("Connector")]
        public DeviceCacheDescriptionDevicesDeviceConnector[] Connector;

        [XmlElement("LogicalDevice")]
        public DeviceCacheDescriptionDevicesDeviceLogicalDevice[] LogicalDevice;
    }

    public class DeviceCacheDescriptionDevicesDeviceDeviceIdentification
    {
        public int Type;

        public string Id;

        public string Version;
    }

    public class DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification
    {
        public int Type;

        public string Id;

        public string Version;
    }

    public class DeviceCacheDescriptionDevicesDeviceDependentDevice
    {
        [XmlAttribute("AutoInsertDependentDevices")]
        public bool AutoInsertDependentDevices;

        [XmlElement("DeviceIdentification")]
        public DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification[] DeviceIdentification;
    }

    public class ChildObjectType
    {
        public string ObjectGuid;

        public string ObjectName;
    }

    public class DeviceCacheDescriptionDevicesDeviceAttribute
    {
        [XmlAttribute("name")]
        public string name;

        [XmlText]
        public string Value;
    }

    public class DeviceCacheDescriptionDevicesDeviceDeviceInfo
    {
        public StringRefType Name;

        public StringRefType Description;

        public StringRefType Vendor;

        public string OrderNumber;

        public FileRefType Image;

        public FileRefType Icon;

        public DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName DefaultInstanceName;

        [XmlElement("Category")]
        public int[] Category;

        [XmlElement("Family")]
        public string[] Family;

        public CustomType Custom;

        [XmlArray("AdditionalFiles")]
        [XmlArrayItem("File")]
        public DeviceCacheDescriptionDevicesDeviceDeviceInfoFile[] AdditionalFiles;

        public DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory SubCategory;
    }

    public class DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName
    {
        [XmlAttribute("name")]
        public string name;

        [XmlAttribute("fixName")]
        public bool fixName;

        [XmlText]
        public string Value;
    }

    public class DeviceCacheDescriptionDevicesDeviceDeviceInfoFile
    {
        [XmlAttribute("key")]
        public string key;

        [XmlAttribute("name")]
        public string name;

        [XmlText]
        public string Value;
    }

    public class DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory
    {
        [XmlAttribute("TypeCategory")]
        public string TypeCategory;

        [XmlAttribute("name")]
        public string name;

        [XmlText]
        public string Value;
    }

    /// <summary>A connector as the description names it; the role is kept as the host's value and written as "parent" or "child".</summary>
    public class DeviceCacheDescriptionDevicesDeviceConnector
    {
        [XmlAttribute("connectorId")]
        public int connectorId;

        [XmlAttribute("moduleType")]
        public int moduleType;

        [XmlIgnore]
        public ConnectorRole role;

        [XmlAttribute("role")]
        public ConnectorTypeRole roleText
        {
            get { return role == ConnectorRole.Child ? ConnectorTypeRole.child : ConnectorTypeRole.parent; }
            set { role = value == ConnectorTypeRole.child ? ConnectorRole.Child : ConnectorRole.Parent; }
        }

        [XmlAttribute("interface")]
        public string @interface;

        [XmlAttribute("hostpath")]
        public int hostpath;

        [XmlAttribute("explicit")]
        public bool @explicit;

        public StringRefType InterfaceName;

        [XmlElement("AdditionalInterface")]
        public ConnectorTypeAdditionalInterface[] AdditionalInterface;

        public DriverInfoType DriverInfo;
    }

    public class ConnectorTypeAdditionalInterface
    {
        [XmlAttribute("interface")]
        public string @interface;
    }

    public class DriverInfoType
    {
        [XmlAttribute("needsBusCycle")]
        public bool needsBusCycle;
    }

    public class DeviceCacheDescriptionDevicesDeviceLogicalDevice
    {
        [XmlElement("MatchingLogicalDevice")]
        public DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice[] MatchingLogicalDevice;
    }

    /// <summary>A matching logical device: a device reference, or the id of a module of the same description.</summary>
    public class DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice
    {
        [XmlElement("DeviceIdentification", typeof(DeviceRefTypeDeviceIdentification))]
        [XmlElement("LocalModuleId", typeof(string))]
        public object Item;
    }

    public class DeviceRefTypeDeviceIdentification
    {
        [XmlAttribute("deviceType")]
        public int deviceType;

        [XmlAttribute("deviceId")]
        public string deviceId;

        [XmlAttribute("version")]
        public string version;
    }

    public class DeviceCacheDescriptionDevicesModule
    {
        [XmlAttribute("hideInCatalogue")]
        public bool hideInCatalogue;

        public string ModuleId;

        public DeviceCacheDescriptionDevicesDeviceDeviceInfo DeviceInfo;

        [XmlElement("Connector")]
        public DeviceCacheDescriptionDevicesDeviceConnector[] Connector;
    }

    /// <summary>Named by a using line of DeviceInfo.cs (whose own FileTypeNameSpace class is the one used); nothing else uses it.</summary>
    public class DeviceCacheDescriptionFileType
    {
    }

    /// <summary>Named by a using line of DeviceInfo.cs (whose own FileTypeLanguageList class is the one used); nothing else uses it.</summary>
    public class DeviceCacheDescriptionFileTypeLanguage
    {
    }
}
