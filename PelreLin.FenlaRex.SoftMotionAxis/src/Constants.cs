// Written for this build: the constants of part 065 (its Constants class was not shipped). Values taken from the part's own
// type classes and the family's code where those name them (parameter ids of the axis connector, SDO start ids, the SDO
// struct type); the CiA 402 object indexes of homing are the profile's; the device keys, page identifiers, messenger tokens,
// vendor object indexes and limits are this build's own values (the editor configuration, EditorConfig.json, uses the keys).
namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public static class Constants
    {
        // Device keys of the editor configuration (EditorConfig.json "devices").
        public const string ETHERCAT_SM_AXIS = "EtherCATSMAxis";
        public const string ETHERCAT_SM_DRIVE = "EtherCATSMDrive";
        public const string ETHERCAT_SM_DRIVE_EXHOMINGMODE = "EtherCATSMDriveExHomingMode";
        public const string ETHERCAT_SM_W3_DRIVE = "EtherCATSMW3Drive";
        public const string ETHERCAT_DML_AXIS = "EtherCATDMLAxis";
        public const string ETHERCAT_DML_DRIVE = "EtherCATDMLDrive";
        public const string ETHERCAT_DML_DRIVE_EXHOMINGMODE = "EtherCATDMLDriveExHomingMode";
        public const string ETHERCAT_DML_VELOCITY_AXIS = "EtherCATDMLVelocityAxis";
        public const string ETHERCAT_DML_C2000_AXIS = "EtherCATDMLC2000Axis";
        public const string ETHERCAT_DML_MX300_AXIS = "EtherCATDMLMX300Axis";
        public const string ETHERCAT_DML_R1EC5621_DRIVE = "EtherCATDMLR1EC5621Drive";
        public const string ETHERCAT_AX5PU_DML_DRIVE = "EtherCATAX5PUDMLDrive";
        public const string DML_C2000_POS_DRIVE = "DMLC2000PosDrive";
        public const string DML_C2000_VEL_DRIVE = "DMLC2000VelDrive";
        public const string DML_MH300_VEL_DRIVE = "DMLMH300VelDrive";
        public const string DML_MS300_VEL_DRIVE = "DMLMS300VelDrive";
        public const string DML_MX300_VEL_MODULE = "DMLMX300VelModule";
        public const string DMC_ENCODER = "DMCEncoder";
        public const string VIRTUAL_AXIS = "VirtualAxis";

        // Device ids compared with a device identification's id.
        public const string ASDA_A3_EP_AXIS_ID = "16F7_A3EP_AXIS";
        public const string ASDA_AX5PU_NPN_AXIS_ID = "16F7_AX5PU_NPN_AXIS";
        public const string ASDA_AX5PU_PNP_AXIS_ID = "16F7_AX5PU_PNP_AXIS";
        public const string ASDA_W3_AXIS_ID = "16F7_W3_AXIS";
        public const string ASDA_W3_SERVO_DRIVE_ID = "16F7_W3_SERVO";
        public const string FSOE_MODULE = "16F7_FSOE_MODULE";
        public const string IO_MODULE = "16F7_IO_MODULE";

        // Connectors and parameters of the axis and drive.
        public const int AXIS_CONNECTOR_ID = 0;
        public const int DRIVE_CONNECTOR_ID = 1;
        public const long TRANS_MECH_PARAMETER_ID = 0x80000000L;
        public const long SCALING_INCS_ID = 0x80000001L;
        public const long SCALING_MOTOR_TURNS2 = 0x80000002L;
        public const long SCALING_GEAR_OUTPUT1 = 0x80000003L;
        public const long SCALING_UNITS_ID = 0x80000004L;
        public const long SCALING_INVERT_DIRECTION = 0x80000005L;
        public const long SCALING_MOTOR_TURNS1 = 5001;
        public const long SCALING_GEAR_OUTPUT2 = 5004;
        public const long RATIO_TECH_UNITS_DENOM = 1051L;
        public const long RATIO_TECH_UNITS_NUM = 1052L;
        public const long FLOATING_SCALING_UNITS_ID = 0x8000000CL;
        public const long MAX_RESOLUTION_RESERVED_ID = 0x80000001L;
        public const long PARAMETER_ID_MAX_RESOLUTION = 0x80000005L;
        public const long ENCODER_TRANS_MECH_TYPE = 0x80000008L;
        public const long ENCODER_CONNECTOR = 0x8000000BL;
        public const long ENABLE_MAPPING_PAGE_ID = 0x8000000DL;
        public const long MOTOR_SELECTION = 0x8000000EL;
        public const long LINEAR_MOTOR_MPP = 0x8000000FL;
        public const long LINEAR_MOVEMENT_UNIT = 0x80000010L;
        public const long CUSTOM_SWITCH_SPEED_ID = 0x80000011L;
        public const long CUSTOM_ZPHASE_SPEED_ID = 0x80000012L;
        public const long CUSTOM_ACCELERATION_ID = 0x80000013L;
        public const string PARAMETER_DINT_TYPE = "std:DINT";

        // Startup SDOs of the drive.
        public const long NUMBER_OF_SDO_ID = 0x61000000;
        public const long SDO_START_ID = 0x61001000;
        public const long SDO_EXTENDED_START_ID = 0x61101000;
        public const string SDO_STRUCT_TYPE = "localTypes:Struct_SDOParameters";
        public const string PARAMETER_SECTION_NAME = "SDOs";
        public const string PARAMETER_NAME_NUMBER_OF_SDO = "Number of SDO";
        public const ushort SDO_8_SIZE = 1;
        public const ushort SDO_16_SIZE = 2;
        public const ushort SDO_32_SIZE = 4;
        public const ushort INDEX_INCREMENT = 0x800;
        public const int FROM_BASE_HEX = 16;

        // CiA 402 homing objects.
        public const ushort HOMING_METHOD_INDEX = 0x6098;
        public const byte HOMING_METHOD_SUBINDEX = 0x0;
        public const ushort SWITCH_HOMING_SPEED_INDEX = 0x6099;
        public const byte SWITCH_HOMING_SPEED_SUBINDEX = 0x1;
        public const ushort Z_PHASE_PULSE_HOMING_SPEED_INDEX = 0x6099;
        public const byte Z_PHASE_PULSE_HOMING_SPEED_SUBINDEX = 0x2;
        public const ushort HOMING_ACCELERATION_INDEX = 0x609A;
        public const byte HOMING_ACCELERATION_SUBINDEX = 0x0;
        public static readonly string HOMING_MODE_IMSBU = "IMSBU";

        // Vendor objects of the extended homing (this build's own indexes) and their ranges.
        public const ushort TORQUE_DETECTION_LEVEL_INDEX = 0x2110;
        public const byte TORQUE_DETECTION_LEVEL_SUBINDEX = 0x1;
        public const ushort LEVEL_REACHED_TIMER_INDEX = 0x2110;
        public const byte LEVEL_REACHED_TIMER_SUBINDEX = 0x2;
        public const uint MIN_VALUE_TORQUE_DETECTION_LEVEL = 0;
        public const uint MAX_VALUE_TORQUE_DETECTION_LEVEL = 300;
        public const uint MIN_VALUE_LEVEL_REACHED_TIMER = 0;
        public const uint MAX_VALUE_LEVEL_REACHED_TIMER = 65535;

        public const string PARAMETER_NAME_HOMING_METHOD = "Homing method";
        public const string PARAMETER_NAME_SWITCH_HOMING_SPEED = "Speed during search for switch";
        public const string PARAMETER_NAME_Z_PHASE_PULSE_HOMING_SPEED = "Speed during search for zero";
        public const string PARAMETER_NAME_HOMING_ACCELERATION = "Homing acceleration";
        public const string PARAMETER_NAME_TORQUE_DETECTION_LEVEL = "Torque detection level";
        public const string PARAMETER_NAME_LEVEL_REACHED_TIMER = "Level reached timer";
        public const string PARAMETER_NAME_MOTOR_SELECTION = "Motor selection";
        public const string PARAMETER_NAME_LINEAR_ENCODER_MPP = "Linear encoder resolution";
        public const string PARAMETER_NAME_LINEAR_MOVEMENT_UNIT = "Linear movement unit";

        // Gear ratio entries of the configuration.
        public const string NUMERATOR_NAME = "Numerator";
        public const string DENOMINATOR_NAME = "Denominator";

        public const double DEFAULT_QUICK_STOP_DECELERATION = 1000;

        // Pages, editor and data sources.
        public const string AXIS_GENERAL_PAGE_IDENTIFIER = "AxisGeneralPage";
        public const string AXIS_HOMING_PAGE_IDENTIFIER = "AxisHomingPage";
        public const string MOTOR_SETTING_PAGE_IDENTIFIER = "MotorSettingPage";
        public const string FREE_ENCODER_PAGE_IDENTIFIER = "FreeEncoderPage";
        public const int COE_EDITOR_INDEX = 0;
        public const string DATA_SRC_AXIS_TRANSMECH_SCALINGINCS = "Axis.TransMech.ScalingIncs";

        // Messenger tokens (a device's object guid is appended).
        public const string MESSENGER_CONFIG_MODIFIED = "SoftMotionAxis.ConfigModified.";
        public const string MESSENGER_OBJECT_MODIFIED = "SoftMotionAxis.ObjectModified.";
        public const string MESSENGER_ENCODER_MPP_MODIFIED = "SoftMotionAxis.EncoderMppModified.";
        public const string MESSENGER_SYNCING_WITH_SDOS = "SoftMotionAxis.SyncingWithSDOs.";
        public const string MESSENGER_COMPLETE_SYNC_WITH_SDOS = "SoftMotionAxis.CompleteSyncWithSDOs.";
    }
}
