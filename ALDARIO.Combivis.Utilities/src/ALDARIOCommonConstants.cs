// Missing vendor code (ALDARIO.Combivis.Utilities), written for parts 086, 136, 144 and 163: shared constants of the ALDARIO plug-ins.
using System;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// Constants shared by the ALDARIO plug-ins: the type guids by which they create each other's
    /// components, and the ids of the device parameters in which an ALDARIO device keeps its
    /// communication settings.
    /// </summary>
    public static class ALDARIOCommonConstants
    {
        #region Component guids

        /// <summary>The command category "ALDARIO" (part 086, ALDARIOCommandCategory).</summary>
        public static readonly Guid GUID_ALDARIOCommandCategory = new Guid("{AD0542DD-3B5C-42D9-83F8-BE1B393F8884}");

        /// <summary>The update helper (part 086, UpdateHelper).</summary>
        public static readonly Guid GUID_UpdateHelper = new Guid("{FD97C8D3-390F-4D60-BBFE-BEED52065F3F}");

        /// <summary>
        /// The document database accessor (IDocumentDatabaseAccessor, part 163). No part of this
        /// repository holds the document database plug-in; the guid is the one it registers under.
        /// </summary>
        public static readonly Guid GUID_DocumentDatabaseAccessor = new Guid("{3453955E-3E6C-4933-94BB-D84B884FA0EB}");

        #endregion

        #region Ids of the device parameters that hold the communication settings

        /// <summary>The address of the device: an IP address, or a COM port name ("COM3").</summary>
        public const long ParamID_CommunicationAddress = 0x40000001;

        /// <summary>The UDP port of the device.</summary>
        public const long ParamID_CommunicationIpPort = 0x40000002;

        /// <summary>The IP address of the device.</summary>
        public const long ParamID_IPAddress = 0x40000003;

        /// <summary>The COM port name of the device.</summary>
        public const long ParamID_COMPort = 0x40000004;

        /// <summary>The protocol (ALDARIOCommProtocol as its number).</summary>
        public const long ParamID_NodeProtocolIndex = 0x40000005;

        /// <summary>The node address of the device on its bus.</summary>
        public const long ParamID_NodeAddress = 0x40000006;

        /// <summary>Whether the device is online: 1, else 0.</summary>
        public const long ParamID_ConnectionStatus = 0x40000007;

        /// <summary>The project-wide reference number of the device.</summary>
        public const long ParamID_DeviceReferenceNumber = 0x40000008;

        /// <summary>The configuration id of the inverter (the device).</summary>
        public const long ParamID_InverterConfigId = 0x40000009;

        /// <summary>The configuration id of the operator.</summary>
        public const long ParamID_OperatorConfigId = 0x4000000A;

        #endregion
    }
}
