/*
 * Gathers the fixed identifiers the FDT integration shares: integer bus and connector codes,
 * numeric parameter IDs with matching parameter names, IEC type names, file and key names, and
 * GUIDs for archive readers and writers, properties, fieldbus categories and commands. The class
 * holds no methods or mutable state; every value is fixed at declaration. The device-repository
 * import in DtmCatalogHelper matches factories by comparing each factory's bus category against
 * FDTUUID_GENERIC and FDTUUID_CANOPEN.
 */
using System;
using Fdt.Dtm;
using Fdt.Frame.ImportExport;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public class FdtConstants
    {
		// DTM category - FDT base class
        public const int BUS_GENERIC_COMM_DTM    = 4055;
        /// <summary>
        /// The three generic DTM codes are consecutive, 4055 to 4057. The first two reuse the
        /// values of DTM_PARENT_CONNECTOR_ID and DTM_CHILD_CONNECTOR_ID, so the bare number does
        /// not tell which set it came from.
        /// </summary>
        public const int BUS_GENERIC_GATEWAY_DTM = 4056;
        public const int BUS_GENERIC_DEVICE_DTM  = 4057;

        // canopen
        public const int BUS_CAN_MANAGER = 16;
        /// <summary>
        /// These are plain int constants, not an enum, so any integer is accepted where they are
        /// expected. Keep values unique within whatever set a caller switches on.
        /// </summary>
        public const int BUS_CAN_LOCAL   = 17;
        public const int BUS_CAN_REMOTE  = 18;
        public const int BUS_CAN_MODULE  = 19;

        // dpV0
        public const int BUS_PROFIBUS_MASTER = 32;
        public const int BUS_PROFIBUS_SLAVE  = 33;

        // modbus tcp
        public const int BUS_MODBUSTCP = 89;

        // ethernet/ip
        public const int BUS_ETHERNETIP_TARGET = 101;
        public const int BUS_ETHERNETIP_MODULE = 102;

        // hart
        public const int BUS_HART = 129;

        /// <summary>
        /// Each PARAM_ID_* pairs with the PARAM_NAME_* of the same suffix below: bus address 1,
        /// commissioning data 0x0FD70001 to 0x0FD70005, identification 0x0FD70010 to 0x0FD70013.
        /// Add or rename both members of a pair together.
        /// </summary>
        public static readonly long PARAM_ID_BUS_ADDRESS = 1;
        // CommissioningData
        public static readonly long PARAM_ID_PROJECTATTRIBUTES       = 0x0FD70001;
        /// <summary>
        /// These are static readonly rather than const, so they cannot serve as switch case labels;
        /// callers must compare them with equality tests instead.
        /// </summary>
        public static readonly long PARAM_ID_PROJECTENGINEERINGDATA  = 0x0FD70002;
        public static readonly long PARAM_ID_DTMATTRIBUTES           = 0x0FD70003;
        public static readonly long PARAM_ID_DTMDATA                 = 0x0FD70004;
        public static readonly long PARAM_ID_DTMENGINEERINGDATA      = 0x0FD70005;
        // IdentInfo
        public static readonly long PARAM_ID_DEVICENAME              = 0x0FD70010;
        /// <summary>
        /// Identification IDs start at 0x0FD70010, leaving unused values between it and the last
        /// commissioning ID 0x0FD70005.
        /// </summary>
        public static readonly long PARAM_ID_VENDOR                  = 0x0FD70011;
        public static readonly long PARAM_ID_HWVERSION               = 0x0FD70012;
        public static readonly long PARAM_ID_SWVERSION               = 0x0FD70013;

        // Plc-Device
        public const int PLC_DEVICE = 4096;

        /// <summary>
        /// Names match the IDs above by suffix. The commissioning names carry a Project: or
        /// DTMRecord: prefix ending in a colon, while the identification names are bare words.
        /// </summary>
        public static readonly string PARAM_NAME_BUS_ADDRESS             = "DeviceAddress";
        public static readonly string PARAM_NAME_PROJECTATTRIBUTES       = "Project:CustomAttributes";
        public static readonly string PARAM_NAME_PROJECTENGINEERINGDATA  = "Project:EngineeringData";
        public static readonly string PARAM_NAME_DTMATTRIBUTES           = "DTMRecord:CustomAttributes";
        public static readonly string PARAM_NAME_DTMDATA                 = "DTMRecord:DTMData";
        public static readonly string PARAM_NAME_DTMENGINEERINGDATA      = "DTMRecord:EngineeringData";
        public static readonly string PARAM_NAME_DEVICENAME              = "Name";
        public static readonly string PARAM_NAME_VENDOR                  = "Vendor";
        public static readonly string PARAM_NAME_HWVERSION               = "HwVersion";
        public static readonly string PARAM_NAME_SWVERSION               = "SwVersion";

        /// <summary>
        /// The type names follow the IEC 61131-3 elementary types. BYTE, WORD and DWORD are bit
        /// strings, while SINT, USINT, INT and UINT are numeric, which is why byte-sized data has
        /// three variants.
        /// </summary>
        public static readonly string PARAM_TYPE_BOOL = "std:BOOL";
        public static readonly string PARAM_TYPE_BYTE = "std:BYTE";
        public static readonly string PARAM_TYPE_BYTE_NUMERIC = "std:SINT";
        public static readonly string PARAM_TYPE_BYTE_UNSIGNED_NUMERIC = "std:USINT";
        public static readonly string PARAM_TYPE_WORD = "std:WORD";
        public static readonly string PARAM_TYPE_INT16 = "std:INT";
        public static readonly string PARAM_TYPE_UINT16 = "std:UINT";
        public static readonly string PARAM_TYPE_DWORD = "std:DWORD";
        public static readonly string PARAM_TYPE_STRING = "std:STRING";
        
        // connectors
        public static readonly int DTM_PARENT_CONNECTOR_ID = 4055;
        /// <summary>
        /// These share the values 4055 and 4056 with BUS_GENERIC_COMM_DTM and
        /// BUS_GENERIC_GATEWAY_DTM. Unlike those, they are static readonly rather than const.
        /// </summary>
        public static readonly int DTM_CHILD_CONNECTOR_ID  = 4056;

        // additional attributes in plc config file
        public static readonly string DTM_CATALOG = "DTMCatalog";

        public static readonly string FDT_XPATH = "FDT";

        // registry key: defines the Windows Registry subkey for an .xml extension to open associated file
        public static readonly string SUB_KEY = @"{5C7F1C0D-DDA6-40c8-AC3B-6E24543DA206}";

        /// <summary>
        /// The trailing dot is part of the stored value, so anything appended to it must not add
        /// another separator.
        /// </summary>
        public static readonly string IDSTR_TOPOLOGYRECORD = "fdt.topologyrecord.";

        // export/import files
        public static readonly string FILE_META = "meta.dtm";
        public static readonly string FILE_OBJECT = "object.dtm";
        public static readonly string FILE_DEFAULT_DIR = "DtmExportImport";

        public static readonly string OEM_NAME_GARDENOR = "GardeNor";
        public static readonly string OEM_NAME_SOMACHINE = "Sorvanta";

		/// <summary>
		/// This is held as a string without braces rather than as a Guid. Guid parsing accepts this
		/// form, so a caller must parse it before comparing it with Guid values.
		/// </summary>
		public const string FDT_SCAN_FACTORY_GUID = "F65D43DB-CFE2-4384-9DCB-508440B272BF";
		/// <summary>
		/// This is kept as text. Ordinal string comparison of dotted numbers does not order them
		/// numerically, so a caller must parse it before comparing versions.
		/// </summary>
		public const string DEVDESC_IMPORT_VERSION = "3.5.7.20";

		
		#region FdtBus.cs

        /// <summary>
        /// Each Guid is parsed from its literal when the type is initialized, and braced and
        /// unbraced literals yield the same value. A malformed literal would make the first access
        /// to any static field of FdtConstants throw TypeInitializationException.
        /// </summary>
        public static readonly Guid GUID_BINARYARCHIVEWRITER = new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}");
        public static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
        public static readonly Guid GUID_XMLARCHIVEWRITER = new Guid("{FAF50513-65D5-400a-9C60-0F93D2FE68A2}");
        public static readonly Guid GUID_XMLARCHIVEREADER = new Guid("{0062BBB3-1CC2-4e64-B515-CAB76C9F7EBB}");
        public static readonly Guid GUID_FDTCOMMANDCATEGORY = new Guid("1260DD67-6E1D-4e7b-BB9F-351070E52587");
        public static readonly Guid GUID_DTMOBJECTPROPERTY = new Guid("B7C7D6F3-A0D8-4e48-9C35-222024BC1017");
        public static readonly Guid GUID_IMPORTEXPORTPROPERTY = new Guid("{D3D1DA65-0E01-4fd9-AC7A-D97D066E0E23}");
        public static readonly Guid GUID_TOPOLOGYOBJECTPROPERTY = new Guid("D73E7B0B-6978-4776-AE28-DF225708B721");
        public static readonly Guid GUID_PROJECT_TOPOLOGY_PROPERTY = new Guid("C2D9095A-7DAA-45c4-A16D-DE27DB9AED5A");
        public static readonly Guid GUID_DTM_DATA_PROPERTY = new Guid("542EAF68-FCC7-4858-9204-08C61052CA44");
        public static readonly Guid GUID_PROJECT_DATA_PROPERTY = new Guid("F49FFB83-5E01-49be-9687-9671D9C5A293");

        // see issue ELREVIA-13210
        public static readonly Guid GUID_DTMOBJECTPROPERTY_2 = new Guid("{5622B487-EBA4-4398-92FE-EED5D1070805}");
        /// <summary>
        /// Each _2 field parallels the unsuffixed field of the same name above, one for one, and
        /// gives that property a second identifier.
        /// </summary>
        public static readonly Guid GUID_IMPORTEXPORTPROPERTY_2 = new Guid("{AD98A6E1-ABB0-4179-94AB-876253F660FF}");
        public static readonly Guid GUID_TOPOLOGYOBJECTPROPERTY_2 = new Guid("{1FB57EE3-8601-4F6D-8694-5944FDB78FB1}");
        public static readonly Guid GUID_PROJECT_TOPOLOGY_PROPERTY_2 = new Guid("{394A3E1B-743F-4F4B-9CD2-1C9DA62BE63A}");
        public static readonly Guid GUID_DTM_DATA_PROPERTY_2 = new Guid("{C89878B8-B549-4A28-9D4F-4DB3412455EC}");
        public static readonly Guid GUID_PROJECT_DATA_PROPERTY_2 = new Guid("{A43A3990-6B91-43B3-BFA6-7DD96EE17C03}");

        // Fieldbus Category type uuids
        public static readonly Guid FDTUUID_CANOPEN = new Guid("5ACF9421-8950-4D76-845D-0DBA019A4944");
        public static readonly Guid FDTUUID_DPV0 = new Guid("036D1499-387B-11D4-86E1-00E0987270B9");
        public static readonly Guid FDTUUID_DPV1 = new Guid("036D1497-387B-11D4-86E1-00E0987270B9");
        /// <summary>
        /// In CreateDevdescs, a factory reporting this category is pulled out of the per-bus
        /// dictionary and receives every device and comm DTM. A factory reporting FDTUUID_CANOPEN
        /// gets its own branch, in which required protocols are packed into a list of GUIDs before
        /// the support check.
        /// </summary>
        public static readonly Guid FDTUUID_GENERIC = new Guid("862B301C-8BB5-432e-82C0-7F13F3CC30CB");

        // Wago 767 DTMs
        public static readonly Guid FDTUUID_OBLERIO767 = new Guid("654060E6-89FD-448F-94DA-64AB87E83777");

        // commands
        public static readonly Guid GUID_CMD_EDIT_DELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        /// <summary>
        /// FDT 1.2 DTM serializer types
        /// </summary>
        public static readonly Type[] DtmTypes = new Type[]
        {
            typeof(Fdt1DtmNode),
            typeof(Fdt2DtmNode),
            typeof(BlockTypeInfo),
            typeof(DeviceTypeInfo),
            typeof(ModuleTypeInfo),
        };

        #endregion        
    }
}
