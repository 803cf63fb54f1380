/*
 * Takes a snapshot of one device object's identity and communication settings as a value type,
 * filled once in the constructor from the object-and-device-tree helper and the device settings
 * helper. Each property first gets a sentinel (empty Guid, 65535, Unknown, -1, IPAddress.None) and
 * then a looked-up value. Only the fields that match the detected protocol get connection data.
 * Afterwards the properties are plain storage, so later changes to the device do not show here.
 */
namespace ALDARIO.Combivis.Utilities
{
    using System;
    using System.Net;
    using PELTELOR.ElreVia.DeviceObject;

    struct ALDARIODeviceObjectInfo : IKEBDeviceObjectInfo
    {
        /// <summary>
        /// Backing field for ComPort; int.TryParse in the constructor writes into it through out,
        /// which an auto-property cannot accept.
        /// </summary>
        private int _comPort;

        public ALDARIODeviceObjectInfo(IDeviceObject aldarioDevice)
            : this()
        {
            // These sentinels remain wherever a later lookup is skipped, e.g. IPAddress stays
            // IPAddress.None and IPPort stays -1 for a Serial device.
            this.ObjectGuid = Guid.Empty;
            this.DeviceReference = ushort.MaxValue;
            this.Protocol = ALDARIOCommProtocol.Unknown;
            this.Online = false;
            this.Name = string.Empty;
            this.NodeAddress = -1;
            this.DeviceConfigID = -1;
            this.OperatorConfigID = -1;
            this.IPAddress = IPAddress.None;
            this.IPPort = -1;
            this.ComPort = -1;

            // The device must also be an IObject; otherwise the as-cast yields null and this line
            // throws NullReferenceException.
            this.ObjectGuid = (aldarioDevice as PELTELOR.ElreVia.Core.Objects.IObject).MetaObject.ObjectGuid;
            try
            {
                // If this lookup throws InvalidOperationException, DeviceReference keeps the
                // sentinel 65535.
                this.DeviceReference = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(aldarioDevice);
            }
            catch (InvalidOperationException)
            {
                // fängt sich selbst
            }
            this.Protocol = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetCommProtocolForDeviceObject(aldarioDevice);
            this.Online = ALDARIOUtilities.ObjectAndDeviceTreeHelper.ALDARIODeviceIsOnline(aldarioDevice as PELTELOR.ElreVia.Core.Objects.IObject);
            this.Name = (aldarioDevice as PELTELOR.ElreVia.Core.Objects.IObject).MetaObject.Name;
            this.DeviceConfigID = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetConfigIDForDeviceObject(aldarioDevice);
            this.OperatorConfigID = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetOperatorCfgIDForDeviceObject(aldarioDevice);
            this.NodeAddress = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetNodeAdressForDeviceObject(aldarioDevice);

            switch (this.Protocol)
            {
                case ALDARIOCommProtocol.Ethernet:
                    this.IPAddress = APEnvironment.DeviceSettingsHelper.GetIPAddressSafe(aldarioDevice);
                    this.IPPort = APEnvironment.DeviceSettingsHelper.GetUDPPortSafe(aldarioDevice);
                    break;

                case ALDARIOCommProtocol.Serial:
                    // check whether the Objects are directly linked to the communication hardware
                    if (APEnvironment.DeviceSettingsHelper.HasComPort(aldarioDevice))
                    {
                        // Strips the prefix case-insensitively, e.g. "com3" becomes "3" and
                        // ComPort 3; if parsing fails TryParse writes 0 over the -1 sentinel, and
                        // without a COM port parameter -1 stays.
                        int.TryParse(APEnvironment.DeviceSettingsHelper.GetComPortName(aldarioDevice).ToUpper().Replace("COM", string.Empty), out _comPort);
                    }
                    break;
            }
        }

        #region IKEBDeviceObjectInfo Members

        public Guid ObjectGuid
        {
            get; set;
        }

        public ushort DeviceReference
        {
            get; set;
        }

        public ALDARIOCommProtocol Protocol
        {
            get; set;
        }

        public bool Online
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public int DeviceConfigID
        {
            get; set;
        }

        public int OperatorConfigID
        {
            get; set;
        }

        public int NodeAddress
        {
            get; set;
        }

        public IPAddress IPAddress
        {
            get; set;
        }

        public int IPPort
        {
            get; set;
        }

        public int ComPort
        {
            get
            {
                return _comPort;
            }

            set
            {
                _comPort = value;
            }
        }

        public string ComPortString
        {
            // Rebuilt from the number, e.g. ComPort 3 gives "COM3" and the sentinel -1 gives
            // "COM-1".
            get { return "COM" + ComPort; }
        }

        #endregion
    }
}
