// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its constants; the numbers are this build's own).
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal static class J1939Constants
    {
        /// <summary>The module type of the J1939 manager's connector (the bus of a controller).</summary>
        public const int MANAGER_TYPE = 1939;

        /// <summary>The module type of a J1939 device's (ECU's) connector.</summary>
        public const int DEVICE_TYPE = 1940;

        /// <summary>The parameter of a device's connector that tells whether the ECU is the controller itself (BOOL).</summary>
        public const long ECU_LOCALDEVICE = 1;

        /// <summary>The parameter of the manager's connector holding the path of the J1939 database (STRING).</summary>
        public const long MANAGER_DATABASE_PATH = 1;

        /// <summary>The first parameter of the IO channels of the signals (one a signal), below the groups' parameters.</summary>
        public const long FIRST_IOCHANNEL_ID = 0x1000;

        /// <summary>
        /// The first parameter of the transmitted groups. Each group has four parameters from FIRST + 4 * index: the group
        /// (+0) and its signals (+1); +2 and +3 are not written by this build.
        /// </summary>
        public const long FIRST_TXPG_OFFLINE_ID = 0x10000;

        /// <summary>The first parameter of the received groups (laid out as the transmitted ones).</summary>
        public const long FIRST_RXPG_OFFLINE_ID = 0x20000;

        public const int PG_PARAMETER_COUNT = 4;

        /// <summary>The namespace of the plug-in's own channel types (bit fields, byte arrays).</summary>
        public const string TYPE_NAMESPACE = "localTypes";

        public const string BITFIELD_TYPE_PREFIX = "J1939_BITFIELD";

        public const string BYTEARRAY_TYPE_PREFIX = "J1939_BYTEARRAY";

        /// <summary>How close two numbers of a conversion (scaling, offset) count as equal.</summary>
        public const double EPSILON = 1e-9;
    }
}
