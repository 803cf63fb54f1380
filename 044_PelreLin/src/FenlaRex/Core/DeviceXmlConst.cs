/*
 * Collects string constants, most of them element or attribute names for device XML. They cover
 * product codes, rack and slot positions, port lists, current consumption and hardware editor node
 * options. Each is a const, so C# embeds its value at every use site, and another assembly that
 * uses one must be rebuilt after a change. XML names are case-sensitive, so the exact casing of
 * each value matters wherever it is matched.
 */
namespace PelreLin.FenlaRex.Core
{
    public static class DeviceXmlConst
    {
        /// <summary>
        /// This value contains spaces, so unlike the others it cannot be an XML element or
        /// attribute name.
        /// </summary>
        public const string _3RD_PARTY_DEVICES_KEY = "Third Party Devices";
        public const string DRANOVELID = "DranoVelID";
        public const string PRODCLASSCODE = "ProdClassCode";
        public const string PRODCODE = "ProdCode";
        public const string DDF = "DDF";
        public const string DDFVERSION = "DDFVersion";
        public const string PRODUCT = "Product";
        /// <summary>
        /// Several names differ from their values: PRODUCT_TYPE is "ProdType", DEVICE_PORT_LIST is
        /// "PortList", FIELDBUS_TYPE is "BusType" and FUNCTION_CARD_MODE is "Mode". Search by value
        /// when tracing the XML.
        /// </summary>
        public const string PRODUCT_TYPE = "ProdType";
        public const string ADAPTERS = "Adapters";
        public const string DEVICE_SERIES = "DeviceSeries";
        public const string COMPATIBLE_VER = "CompatibleVer";
        public const string RACK_POSITION = "RackPosition";
        public const string RACK_TYPE = "RackType";
        public const string DYNAMIC_FORMAT = "DynamicFormat";
        public const string BUILT_IN = "BuiltIn";
        public const string CONFIG_TYPE = "ConfigType";
        public const string REVISION = "Revision";
        public const string DEVICE_PORT_LIST = "PortList";
        public const string FIELDBUS_TYPE = "BusType";
        public const string DEFAULT_IP = "DefaultIP";
        public const string DEFAULT_STATIONID = "DefaultStationId";
        public const string FLAGS = "Flags";
        public const string DEVICE_DESCRIPTION = "DeviceDescription";
        public const string DEVICE = "Device";
        /// <summary>
        /// SERIES, DEVICE_SERIES and PROD_SERIES are three different strings.
        /// </summary>
        public const string SERIES = "Series";
        public const string TYPE = "Type";
        public const string ID = "Id";
        public const string VERSION = "Version";
        public const string MODULEID = "ModuleId";
        public const string NAME = "Name";
        public const string DESCRIPTION = "Description";
        public const string VENDOR = "Vendor";
        public const string CATEGORY = "Category";
        public const string SUB_CATEGORY = "SubCategory";
        public const string TYPE_CATEGORY = "TypeCategory";
        public const string PARENT_TYPE_CATEGORY = "ParentTypeCategory";
        public const string RESOURCE_ID = "ResourceId";
        public const string RACK = "Rack";
        public const string POSITION = "Position";
        public const string PROD_SERIES = "ProdSeries";
        public const string DEVICE_APPEAR_INFO = "DeviceAppearInfo";
        public const string MODULE_WIDTH = "ModuleWidth";
        public const string CURRENT_CONSUMPTION = "CurrentConsumption";
        public const string EXT_CURRENT_CONSUMPTION = "ExtCurrentConsumption";
        public const string CURRENT_OUTPUT = "CurrentOutput";
        public const string FUNCTION_CARD = "FunctionCard";
        public const string SLOT_COUNT = "SlotCount";
        public const string SLOT = "Slot";
        public const string FUNCTION_CARD_MODE = "Mode";
        /// <summary>
        /// Unlike its neighbours, this value is a version-like string rather than a name.
        /// </summary>
        public const string XML_SCHEMA = "1.0.0";
        public const string VALIDATE_INFO = "ValidateInfo";
        public const string IO_NUM = "IoNum";
        public const string SPECIAL_DEVICE = "IsSpecialDevice";
        public const string CHECK_SPECIAL_DEVICE = "CheckSpecialDevice";
        public const string MAX_IO_NUM = "MaxIoNum";
        public const string MAX_SPECIAL_DEVICE_NUM = "MaxSpecialDeviceNum";
        public const string DEVICE_NODE_INFO = "DeviceNodeInfo";
        public const string DEVICE_NODE_CAN_REMOVE_BY_USER = "CanRemoveByUser";
        public const string DEVICE_NODE_CAN_ADD_BY_USER = "CanAddByUser";
        public const string DEVICE_NODE_CAN_COPY_PASTE = "CanCopyPaste";
        public const string DEVICE_NODE_CAN_RECONNECT = "CanReConnect";
        public const string DEVICE_NODE_DEFAULT_SLOT_INDEX = "DefaultSlotIndex";
        public const string DEVICE_NODE_SLOT_INDEX_CAN_CHANGE = "SlotIndexCanChange";
        public const string DEVICE_NODE_HIDE_IN_HW_EDITOR = "HideInHWEditor";
        public const string DEVICE_NODE_CHILDREN_PARENT_IS_CONTROLLER_IN_HW_EDITOR = "ChildrenParentIsControllerInHWEditor";
    }
}
