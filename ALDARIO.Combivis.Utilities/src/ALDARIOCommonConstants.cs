// Missing vendor code (ALDARIO.Combivis.Utilities), written for parts 086, 107, 136, 144 and 163: shared constants of the ALDARIO plug-ins.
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

        /// <summary>The standard edit commands an editor serves (written for part 091's parameter-list editor; this build's host has no own guids for them).</summary>
        public static readonly Guid GUID_EDITDELETECOMMAND = new Guid("{5B8E2C41-7A3D-4F19-9C6E-0D4A1B2E3F51}");
        public static readonly Guid GUID_EDITCUTCOMMAND = new Guid("{5B8E2C41-7A3D-4F19-9C6E-0D4A1B2E3F52}");
        public static readonly Guid GUID_EDITCOPYCOMMAND = new Guid("{5B8E2C41-7A3D-4F19-9C6E-0D4A1B2E3F53}");
        public static readonly Guid GUID_EDITPASTECOMMAND = new Guid("{5B8E2C41-7A3D-4F19-9C6E-0D4A1B2E3F54}");
        public static readonly Guid GUID_EDITSELECTALLCOMMAND = new Guid("{5B8E2C41-7A3D-4F19-9C6E-0D4A1B2E3F55}");
        public static readonly Guid GUID_UNDOCOMMAND = new Guid("{5B8E2C41-7A3D-4F19-9C6E-0D4A1B2E3F56}");
        public static readonly Guid GUID_REDOCOMMAND = new Guid("{5B8E2C41-7A3D-4F19-9C6E-0D4A1B2E3F57}");

        /// <summary>The command category "ALDARIO" (part 086, ALDARIOCommandCategory).</summary>
        public static readonly Guid GUID_ALDARIOCommandCategory = new Guid("{AD0542DD-3B5C-42D9-83F8-BE1B393F8884}");

        /// <summary>The IEC code generator (part 107, KEBIECCodeGenerator).</summary>
        public static readonly Guid GUID_KEBIECCodeGenerator = new Guid("{DA2B913D-264F-4ACB-97C8-2F1DAD3F570D}");

        /// <summary>The host's POU object (program, function block, function).</summary>
        public static readonly Guid GUID_POUOBJECT = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");

        /// <summary>The host's ST implementation object.</summary>
        public static readonly Guid GUID_STIMPLEMENTATIONOBJECT = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");

        /// <summary>The update helper (part 086, UpdateHelper).</summary>
        public static readonly Guid GUID_UpdateHelper = new Guid("{FD97C8D3-390F-4D60-BBFE-BEED52065F3F}");

        /// <summary>
        /// The document database accessor (IDocumentDatabaseAccessor, part 163). No part of this
        /// repository holds the document database plug-in; the guid is the one it registers under.
        /// </summary>
        public static readonly Guid GUID_DocumentDatabaseAccessor = new Guid("{3453955E-3E6C-4933-94BB-D84B884FA0EB}");

        /// <summary>The "add object" dialog of the ALDARIO objects (part 086, ALDARIOObjectFactoryDialog).</summary>
        public static readonly Guid GUID_ALDARIOObjectFactoryDialog = new Guid("{BA3CF574-B098-489E-8EC3-A396C2FA2D4D}");

        /// <summary>The factory of the start-up wizard object that is added below a new device (part 149).</summary>
        public static readonly Guid GUID_ALDARIOStartUpWizardFactory = new Guid("{5B0E3C7A-94D2-4E61-8F3B-2A7C91D4E6F0}");

        /// <summary>The host's command "new project" (arguments: template, file name, folder, project name, update flags).</summary>
        public static readonly Guid GUID_NEW_PROJECT_COMMAND = new Guid("{7D6B2E8A-1C94-4F3D-A5E0-3B8C6F2D9A14}");

        #endregion

        #region Name spaces of the objects

        /// <summary>The name space of the ALDARIO objects (parameter lists, wizards): their names are unique within it.</summary>
        public static readonly Guid GUID_NAMESPACE = new Guid("{2F4A6C8E-0B1D-4E3F-9A5C-7D8E1F2A3B4C}");

        /// <summary>The host's name space of the devices' names.</summary>
        public static readonly Guid GUID_DeviceObjectNAMESPACE = new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}");

        #endregion

        #region Identification of the ALDARIO device (the device description of every ALDARIO drive)

        public const int ALDARIO_DEVICE_DEVICEIDENTIFICATION_TYPE = 4200;

        public const string ALDARIO_DEVICE_DEVICEIDENTIFICATION_ID = "ALDARIO 0001";

        public const string ALDARIO_DEVICE_DEVICEIDENTIFICATION_VERSION = "1.0.0.0";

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
