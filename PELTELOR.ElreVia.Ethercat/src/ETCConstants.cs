// Written for this build: the EtherCAT plug-in's constants (parameter ids of the master's and slaves' connectors, names of
// their parameter sections, members of the FMMU and start-up parameter structures, description file keys, types). The ids
// of the slave's identity and addresses, of the start-up parameters and the file keys are those the family's parts use
// (028, 034, 038, 044, 078 name them); the other ids and all names are this build's own.
namespace PELTELOR.ElreVia.Ethercat
{
    public abstract class ETCConstants
    {
        /// <summary>The identification of an optional slave (the value of its parameter ETC_DEVICEIDENTMODE).</summary>
        public enum ETC_IDENTIFICATION : byte
        {
            None = 0,
            StationAlias = 1,
            ExplicitDeviceIdentification = 2,
            AdoDeviceIdentification = 3
        }

        /// <summary>The kind of a sync manager (the type byte of its channel).</summary>
        public enum SYNC_MANAGER_TYPE : byte
        {
            UNUSED = 0,
            MAILBOX_WRITE = 1,
            MAILBOX_READ = 2,
            PROCESS_DATA_WRITE = 3,
            PROCESS_DATA_READ = 4,
            PROCESS_DATA_WRITE_EX = 5,
            PROCESS_DATA_READ_EX = 6
        }

        /// <summary>The bits of the cyclic unit control byte of the distributed clock.</summary>
        public enum CYCLIC_UNIT_CONTROL : byte
        {
            CUC_CYCLIC_UNIT_CONTROL = 0x01,
            CUC_LATCHUNIT_0_CONTROL = 0x10,
            CUC_LATCHUNIT_1_CONTROL = 0x20
        }

        /// <summary>The bits of a latch control byte.</summary>
        public enum DC_LATCHCONTROL : byte
        {
            DC_LATCH_CONTINOUS = 0x01,
            DC_LATCH_NEGATIVE = 0x02
        }

        public const string LANG_E = "en";

        // Description file keys (the additional files of a slave's device info).
        public const string FILEKEY_COMMON_XML = "Common.File.XML.NativeDescription";
        public const string FILEKEY_COMMON_XML_DICT = "Common.File.XML.NativeDictDescription";
        public const string FILEKEY_COMMON_XML_DIAG = "Common.File.XML.NativeDiagDescription";
        public const string FILEKEY_COMMON_EDS = "Common.File.EDS";

        // IEC types of parameters the pages add.
        public const string ETC_IECTYPE_BOOL = "std:BOOL";
        public const string ETC_IECTYPE_BYTE = "std:BYTE";
        public const string ETC_IECTYPE_WORD = "std:WORD";
        public const string ETC_IECTYPE_UINT = "std:UINT";
        public const string ETC_IECTYPE_DWORD = "std:DWORD";
        public const string ETC_IECTYPE_STRING = "std:STRING";

        // Master connector (module type 64).
        public const long ETC_AUTOCONFIG = 0x30000000;
        public const long ETC_MASTER_CYCLETIME = 0x30000001;
        public const long ETC_MASTER_SHOWLOGGERPAGE = 0x30000002;

        // Slave connector (module type 65): identity and addresses.
        public const long ETC_VENDORIDSLAVE = 0x40101801;
        public const long ETC_PRODUCTCODESLAVE = 0x40101802;
        public const long ETC_REVNUMBEROFSLAVE = 0x40101803;
        public const long ETC_PHYSADRPARAADR = 0x40110000;
        public const long ETC_AUTOINCPARAADR = 0x40110001;
        public const long ETC_STATIONALIAS = 0x40110002;
        public const long ETC_OPTIONAL = 0x40110003;
        public const long ETC_DEVICEIDENTADO = 0x40110005;
        public const long ETC_DEVICEIDENTMODE = 0x40110006;
        public const long ETC_SEPARATESU = 0x40110007;
        public const long ETC_PORTNUMBER = 0x40110010;
        /// <summary>The module ident of a module of a modular slave (module type 68).</summary>
        public const long ETC_MODULE_MODULEIDENT = 0x41000000;

        /// <summary>The count of the FMMU parameters; the FMMUs follow it.</summary>
        public const uint ETC_FMMUPARAADR = 0x40120000;
        /// <summary>The count of the sync manager parameters; the sync managers follow it.</summary>
        public const uint ETC_SYNCMANPARAADR = 0x40130000;

        // Slave connector: expert settings.
        public const long ETC_EXPERTSETTINGS = 0x30000000;
        public const long ETC_DC_ENABLE = 0x30000010;
        public const long ETC_ENABLE_SYNC0 = 0x30000011;
        public const long ETC_DC_SYNC0CYCLETIME = 0x30000012;
        public const long ETC_DC_SYNC0SHIFTTIME = 0x30000013;
        public const long ETC_ENABLE_SYNC1 = 0x30000014;
        public const long ETC_DC_SYNC1CYCLETIME = 0x30000015;
        public const long ETC_DC_SYNC1SHIFTTIME = 0x30000016;
        public const long ETC_DC_SYNC0CYCLEFACTOR = 0x30000017;
        public const long ETC_DC_SYNC1CYCLEFACTOR = 0x30000018;
        public const long ETC_DC_SYNC0SHIFTFACTOR = 0x30000019;
        public const long ETC_DC_SYNC1SHIFTFACTOR = 0x3000001A;
        public const long ETC_DC_SETTING = 0x3000001B;
        public const long ETC_DC_CYCLICUNITCONTROL = 0x3000001C;
        public const long ETC_DC_SYNC0CYCLETIMENANOSECONDS = 0x3000001D;
        public const long ETC_DC_SYNC1CYCLETIMENANOSECONDS = 0x3000001E;
        public const long ETC_DC_SYNC0SHIFTINPUTBASED = 0x3000001F;
        public const long ETC_CHECKVENDORID = 0x30000020;
        public const long ETC_CHECKPRODUCTID = 0x30000021;
        public const long ETC_SDOTIMEOUT = 0x30000022;
        public const long ETC_INITPREOPTIMEOUT = 0x30000023;
        public const long ETC_PREOPOPTIMEOUT = 0x30000024;
        public const long ETC_WATCHDOG_REG0400 = 0x30000025;
        public const long ETC_WATCHDOG_REG0410 = 0x30000026;
        public const long ETC_WATCHDOG_REG0420 = 0x30000027;
        public const long ETC_CHECKREVISIONNBR = 0x30000028;
        public const long ETC_DOWNLOADSLOTCONFIG = 0x30000029;
        public const long ETC_MODULARDEVICE = 0x3000002A;
        public const long ETC_DC_LATCH0CONTROL = 0x3000002B;
        public const long ETC_DC_LATCH1CONTROL = 0x3000002C;

        // Start-up parameters (SDOs: the count, the parameters from the start address, long and array values from the extended one).
        public const long ETC_NUMBER_OF_SDO_ADDRESS = 1627389952L;
        public const long ETC_SDO_START_ADDRESS = 1627394048L;
        public const long ETC_SDO_START_ADDRESS_EXTENDED = 1628442624L;
        // Start-up parameters of a servo drive (IDNs), laid out in the same way.
        public const long ETC_NUMBER_OF_IDN_ADDRESS = 0x62FFF000;
        public const long ETC_IDN_START_ADDRESS = 0x63000000;
        public const long ETC_IDN_START_ADDRESS_EXTENDED = 0x63100000;
        // Process data objects (PDOs): the count, the PDOs, their entries (PDO number * 256 + entry number).
        public const long ETC_NUMBER_OF_PDO_ADDRESS = 0x64FFF000;
        public const long ETC_PDO_START_ADDRESS = 0x65000000;
        public const long ETC_PDO_ENTRY_START_ADDRESS = 0x66000000;
        /// <summary>The I/O channels of the PDO entries (numbered as the entries): outputs for RX PDOs, inputs for TX PDOs.</summary>
        public const long ETC_PDO_CHANNEL_START_ADDRESS = 0x67000000;

        // Registers of a slave.
        public const ushort ETC_AL_ADO_REG0012 = 0x0012;
        public const ushort ETC_AL_ADO_REG0134 = 0x0134;

        public const string ETC_DEFAULTSYNC0FACTOR = "'x 1'";

        // Parameter sections.
        public const string ETC_PARAMETERSECTION_GENERAL = "General";
        public const string ETC_PARAMETERSECTION_FMMU = "FMMUs";
        public const string ETC_PARAMETERSECTION_SYNCMAN = "SyncManager";
        public const string ETC_PARAMETERSECTION_SDO = "SDOs";
        public const string ETC_PARAMETERSECTION_IDN = "IDNs";
        public const string ETC_PARAMETERSECTION_PDO = "PDOs";
        public const string ETC_PARAMETERSECTION_EXPERT = "Expert";

        // Members of an FMMU parameter (the FMMU struct type) and their names.
        public const string ETC_PARAMETER_MMU_GLOBSTARTADR = "GlobStartAdr";
        public const string ETC_PARAMETER_MMU_LENGTH = "Length";
        public const string ETC_PARAMETER_MMU_STARTBIT = "StartBit";
        public const string ETC_PARAMETER_MMU_ENDBIT = "EndBit";
        public const string ETC_PARAMETER_MMU_PHYSSTARTADR = "PhysStartAdr";
        public const string ETC_PARAMETER_MMU_LOGICALSTARTBIT = "PhysStartBit";
        public const string ETC_PARAMETER_MMU_ACCESS = "Access";
        public const string ETC_PARAMETER_MMU_FLAGS = "Flags";
        public const string ETC_NAME_MMU_GLOBSTARTADR = "Logical start address";
        public const string ETC_NAME_MMU_LENGTH = "Length";
        public const string ETC_NAME_MMU_STARTBIT = "Logical start bit";
        public const string ETC_NAME_MMU_ENDBIT = "Logical end bit";
        public const string ETC_NAME_MMU_PHYSSTARTADR = "Physical start address";
        public const string ETC_NAME_MMU_LOGICALSTARTBIT = "Physical start bit";
        public const string ETC_NAME_MMU_ACCESS = "Access";
        public const string ETC_NAME_MMU_FLAGS = "Flags";
        public const string ETC_PARAMETER_FMMUPARAADR = "FmmuCount";
        public const string ETC_NAME_FMMUPARAADR = "Number of FMMUs";
        public const string ETC_PARAMETER_SEPARATESU = "SeparateSu";
        public const string ETC_NAME_SEPARATESU = "Separate sync units";

        // Members of a sync manager parameter (the SyncMan struct type).
        public const string ETC_PARAMETER_SM_PHYSSTARTADR = "PhysStartAdr";
        public const string ETC_PARAMETER_SM_LENGTH = "Length";
        public const string ETC_PARAMETER_SM_CONTROLBYTE = "ControlByte";
        public const string ETC_PARAMETER_SM_ENABLE = "Enable";
        public const string ETC_PARAMETER_SM_TYPE = "SmType";

        // Start-up parameter structures and their members.
        public const string CAN_STRUCT_SDO = "Struct_SDOParameters";
        public const string SERCOS_STRUCT_IDN = "Struct_IDNParameters";
        public const string CAN_PARAMETER_SDO_INDEX = "Index";
        public const string CAN_PARAMETER_SDO_SUBINDEX = "Subindex";
        public const string CAN_PARAMETER_SDO_SIZE = "Size";
        public const string CAN_PARAMETER_SDO_VALUE = "Value";
        public const string CAN_PARAMETER_SDO_ABORTIFERROR = "AbortIfError";
        public const string CAN_PARAMETER_SDO_JUMPTOLINE = "JumpToLine";
        public const string CAN_PARAMETER_SDO_LINE = "Line";
        public const string CAN_PARAMETER_SDO_TRANSITION = "Transition";
        public const string CAN_PARAMETER_SDO_COMPLETE = "CompleteAccess";
        public const string ETC_PARAMETER_ENTRY_DEPENDONSLOT = "DependOnSlot";
        public const string ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP = "DependOnSlotGroup";
        public const string SERCOS_PARAMETER_SOE_IDN = "IDN";
        public const string SERCOS_PARAMETER_SOE_SIZE = "Size";
        public const string SERCOS_PARAMETER_SOE_VALUE = "Value";
        public const string SERCOS_PARAMETER_SOE_ABORTIFERROR = "AbortIfError";
        public const string SERCOS_PARAMETER_SOE_JUMPTOLINE = "JumpToLine";
        public const string SERCOS_PARAMETER_SOE_LINE = "Line";
        public const string SERCOS_PARAMETER_SOE_TRANSITION = "Transition";
        public const string SERCOS_PARAMETER_SOE_CHN = "Channel";
        public const string ETC_NAME_NUMBER_OF_SDO_CONFIGS = "Number of start-up parameters";
        public const string ETC_NAME_NUMBER_OF_IDN_CONFIGS = "Number of IDN start-up parameters";

        // Names of the parameters the slave page adds.
        public const string ETC_NAME_DC_SYNC0CYCLETIME = "Sync0CycleTime";
        public const string ETC_NAME_DC_SYNC1CYCLETIME = "Sync1CycleTime";
        public const string ETC_NAME_DC_SYNC0SHIFTTIME = "Sync0ShiftTime";
        public const string ETC_NAME_DC_SYNC1SHIFTTIME = "Sync1ShiftTime";
        public const string ETC_NAME_DC_SYNC0_FACTOR = "Sync0CycleFactor";
        public const string ETC_NAME_DC_SYNC1_FACTOR = "Sync1CycleFactor";
        public const string ETC_NAME_DC_SHIFT0_FACTOR = "Sync0ShiftFactor";
        public const string ETC_NAME_DC_SHIFT1_FACTOR = "Sync1ShiftFactor";
        public const string ETC_NAME_DC_SYNC1_ENABLE = "EnableSync1";
        public const string ETC_NAME_DC_CYCLICUNITCONTROL = "CyclicUnitControl";
        public const string ETC_NAME_DC_SYNC0SHIFTINPUTBASED = "Sync0ShiftInputBased";
        public const string ETC_NAME_DC_LATCH0CONTROL = "Latch0Control";
        public const string ETC_NAME_DC_LATCH1CONTROL = "Latch1Control";
        public const string ETC_DESCR_VENDORCODECHECK = "CheckVendorId";
        public const string ETC_DESCR_PRODUCTCODECHECK = "CheckProductCode";
        public const string ETC_DESCR_REVISIONNBRCHECK = "CheckRevisionNumber";
        public const string ETC_DESCR_OPTIONAL = "Optional";
        public const string ETC_DESCR_STATIONALIAS = "StationAlias";
        public const string ETC_DESCR_DEVICEIDENTMODE = "DeviceIdenticationMode";
        public const string ETC_DESCR_DEVICEIDENTADO = "DeviceIdenticationADO";
        public const string ETC_DESCR_WATCHDOG_REG0400 = "WatchdogDivider";
        public const string ETC_DESCR_WATCHDOG_REG0410 = "WatchdogPdi";
        public const string ETC_DESCR_WATCHDOG_REG0420 = "WatchdogProcessData";
        public const string ETC_DESCR_SDOTIMEOUT = "SdoTimeout";
        public const string ETC_DESCR_INITPREOPTIMEOUT = "InitPreopTimeout";
        public const string ETC_DESCR_PREOPOPTIMEOUT = "PreopSafeopTimeout";

        protected ETCConstants()
        {
        }
    }
}
