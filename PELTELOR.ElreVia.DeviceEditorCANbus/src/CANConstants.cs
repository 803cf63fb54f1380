// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (its constants). The device types follow the
// CAN bus types of 161's FdtConstants; the other values are this build's own.
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>Device types, connector module types and parameter ids of the CAN bus devices.</summary>
    internal static class CANConstants
    {
        /// <summary>Device type of a CANopen manager (the master of the slaves below it).</summary>
        public const int CANOPEN_MANAGER = 16;

        /// <summary>Device type of a CANopen slave (remote device).</summary>
        public const int REMOTE_DEVICE = 18;

        /// <summary>Device type of a module of a CANopen slave.</summary>
        public const int CAN_MODULE_DEVICE = 19;

        /// <summary>Device type of a safety CANopen slave.</summary>
        public const int SAFE_REMOTE_DEVICE = 30;

        /// <summary>Module type of the CAN bus connector (a CANopen manager plugs into it as a slave).</summary>
        public const int CAN_TYPE = 15;

        /// <summary>Module type of the connector a CAN device takes its modules on.</summary>
        public const int CAN_DEVICE_MODULE_CONTYPE = 17;

        /// <summary>Interface name of the connector a CAN device takes its modules on.</summary>
        public const string CANMODULE_INTERFACE_NAME = "CANopen module";

        /// <summary>Parameter of a device description: "true" drops the user's PDOs on an update.</summary>
        public const long CAN_DEVICE_UPDATE_FORCE_PDO_UPDATE = 292L;

        /// <summary>Parameter set on a slave's connector when its device ID differs from that of the new description.</summary>
        public const long CAN_DEVICE_UPDATE_ID_MISMATCH = 293L;

        /// <summary>Parameter of the manager: the configuration version its slaves require.</summary>
        public const long CAN_REQUIREDCONFIG_VERSION = 294L;
    }
}
