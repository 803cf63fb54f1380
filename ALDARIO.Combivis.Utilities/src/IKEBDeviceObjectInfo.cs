// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: a summary of an ALDARIO device.
using System;
using System.Net;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>The settings of one ALDARIO device of the project, read at once (part 086, ALDARIODeviceObjectInfo).</summary>
    public interface IKEBDeviceObjectInfo
    {
        Guid ObjectGuid { get; }

        ushort DeviceReference { get; }

        ALDARIOCommProtocol Protocol { get; }

        bool Online { get; }

        string Name { get; }

        int DeviceConfigID { get; }

        int OperatorConfigID { get; }

        int NodeAddress { get; }

        IPAddress IPAddress { get; }

        int IPPort { get; }

        int ComPort { get; }

        /// <summary>"COM" and the port number.</summary>
        string ComPortString { get; }
    }
}
