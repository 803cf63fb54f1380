// Written for this build: the family's device-type code table (not shipped), with the members that 044 calls.
namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// Device type codes (the Type of a device identification) by name.
    /// Values that callers in this repository imply are marked; every other value is numbered by this build
    /// (unique across DeviceType, DIADeviceType and <see cref="Standard"/>, since DeviceTypeTranslater switches on
    /// them as plain ints, and clear of the IEC 61850 codes it lists by number: 514-543 and 560-591).
    /// </summary>
    public static class CmpDeviceType
    {
        /// <summary>The EtherNet/IP local adapter (this build numbers it).</summary>
        public const int EIPLocalAdapter = 104;

        /// <summary>Device types of the host's fieldbus and device families.</summary>
        public enum DeviceType
        {
            // CAN / CANopen: 15-19 as the FDT integration (161) and the CAN bus editor (021) use them; 18 is the
            // slave role in FieldbusHelper. 30 as 021's CAN bus constants number the safety slave.
            CAN = 15,
            CANopenMaster = 16,
            CANopenSlave = 17,
            CANopenRemoteDevice = 18,
            CANopenModule = 19,
            CANopenRemoteSafetyDevice = 30,
            // this build numbers these:
            CANopenSafetyLocalDevice = 31,
            CMSMaster = 20,
            CMSSlave = 21,
            J1939Manager = 24,
            J1939ECU = 25,

            // PROFIBUS DP: master 32 and slave 33 as in 161; the rest this build numbers.
            ProfiBusDPMaster = 32,
            ProfiBusDPSlave = 33,
            ProfiBusDPSlaveDevice = 34,
            ProfiBusDPSlaveDevice_DPSKernel = 35,
            ProfiBusDPSlave_DPKernel = 36,
            ProfiBusDPSlave_ModuleDevice = 37,

            // this build numbers these:
            DeviceNetCANBus = 48,
            DeviceNetMaster = 49,
            DeviceNetSlave = 50,
            DeviceNetDevice = 51,

            // EtherCAT: master 64 (EtherCATDeviceHelper, 034, 078), slave 65 (FieldbusHelper, 029, 038, 078),
            // 66 the adapter side in FieldbusHelper, 67 the module parent connector (FieldbusHelper), module 68 (029, 075).
            EthercatMaster = 64,
            EthercatSlave = 65,
            EthercatDevice = 66,
            EthercatModuleParentConnector = 67,
            EthercatModule = 68,

            // this build numbers these:
            SercosMaster = 72,
            SercosSlave = 73,
            SercosModule = 74,
            SercosSafetyModule = 75,
            SercosSlaveModuleConnector = 76,
            SercosDevice = 77,

            // PROFINET IO: the device 81 as 026 uses it; the rest this build numbers.
            ProfinetIOController = 80,
            ProfinetIODevice = 81,
            ProfinetIOModule = 82,
            ProfinetIODevice_Device = 83,
            ProfinetIOSubmodule = 84,
            ProfinetIOEthernet = 85,
            ProfinetIODevice_Submodule = 86,
            ProfinetIOModule_Device = 87,

            // Modbus: TCP 88/89 (FieldbusHelper; 89 the slave, as in 161), serial 90-93 (FieldbusHelper's RTU codes,
            // 91 the slave); which serial member takes which of 90, 92, 93, and 94/95, this build numbers.
            ModbusTCPMaster = 88,
            ModbusTCPSlave = 89,
            ModbusMaster = 90,
            ModbusSlave = 91,
            ModbusPort = 92,
            ModbusMaster_Port = 93,
            ModbusSlave_TCPSlave = 94,
            ModbusTCP_Device = 95,

            // EtherNet/IP: scanner 100 (034), remote adapter 101 and module 102 (161, 034, FieldbusHelper);
            // the rest this build numbers.
            EIP_Scanner = 100,
            EIP_Device = 101,
            EIP_Module = 102,
            EIP_ModuleDevice = 103,
            EthernetAdapter = 110,

            // this build numbers everything from here to the FDT codes:
            ASIMaster = 120,
            ASISlave = 121,
            SoftIOMaster = 124,
            SoftIOSlave = 125,
            GenericLogicalDevice = 152,
            GenericLogicalDeviceEx = 153,
            IOLinkMaster = 160,
            IOLinkDevice = 161,
            IOLinkDeviceEx = 162,
            IOLinkStandardInOut = 163,
            SIL2IOUnsafeBridge = 168,
            SIL2IOUnsafeBridgeChild = 169,
            BACnetServer = 176,
            BACnetObject = 177,
            BACnetClient = 178,
            DHCPServer = 184,
            KNXTCPSlaveNode = 188,
            PciConnectorParent = 192,
            PciConnectorChild = 193,
            PFCx00Parent = 196,
            PFCx00Child = 197,
            PLCNextParent = 200,
            PLCNextChild = 201,
            EmbeddedI2CMaster = 208,
            EmbeddedSPIMaster = 209,
            Embedded1WireMaster = 210,
            EmbeddedI2CDevice = 211,
            EmbeddedSPIDevice = 212,
            EmbeddedCameraIF = 213,
            Embedded1WireDevice = 214,
            EmbeddedGpioModule = 215,
            TrainingModel = 220,
            IEC61850Server = 512,
            IEC61850Parent = 513,
            IEC61850DataSetsNode = 544,
            IEC61850ReportControlBlocksNode = 545,
            IEC61850LogControlBlocksNode = 546,
            IEC61850GooseControlBlocksNode = 547,
            IEC61850SampledValueControlNode = 548,
            SafetyProIOMaster = 600,
            SafetyProIPSlave = 601,
            IecMotion = 1024,
            IecMotionPosControl = 1025,
            IecMotionByCAN = 1026,
            IecMotionByEtherCAT = 1027,
            IecMotionByReserved = 1028,
            IecMotionBySpecific = 1029,
            IecMotionBySercosIII = 1030,
            IecEncoder = 1031,
            IecEncoderFix = 1032,
            IecEncoder_ByCAN = 1033,
            IecEncoder_ByECAT = 1034,
            IecEncoder_BySpecific = 1035,
            IecMotionLight_ByCAN = 1036,
            IecMotionLight_ByECAT = 1037,
            IecMotion_LogicalAxis = 1038,
            IecMotion_DrivePool = 1039,
            IEC_TARGET_SOFTVISION_CAMERADEVICE = 1100,
            GameControllerDevice = 1110,

            // FDT DTMs: 4055-4057 as in 161.
            FDTCommunication = 4055,
            FDTGateway = 4056,
            FDTDevice = 4057,
        }

        /// <summary>The family's own device types (this build numbers them all, from 8192 up).</summary>
        public enum DIADeviceType
        {
            DeltaBus = 8192,
            DeltaCOM_L1 = 8193,
            DeltaI_O = 8194,
            DeltaModbusTCPMaster = 8195,
            DeltaModbusTCPSlave = 8196,
            DeltaModbusTCPSlaveDevice = 8197,
            LogicalDeviceGVL = 8200,
            LogicalDeviceSafetyNVL = 8201,
        }
    }
}
