// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the identification of a
// controller or device: station name and IP parameters, as its pages edit them, read from and written into its connector).
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>The station name and IP parameters of a controller or device.</summary>
    internal interface IPNIODeviceIdentificationBase
    {
        string StationName { get; }
        byte[] IPAddress { get; }
        byte[] SubnetMask { get; }
        byte[] DefaultGateway { get; }
    }

    /// <summary>
    /// Station name (parameter 130), IP address (256), subnet mask (257) and gateway (258) of the connector; a value is saved
    /// only when it was changed since it was loaded (so that two pages whose models share it do not undo each other's edit),
    /// and a value the connector has no parameter for is added when saved.
    /// </summary>
    internal class IdentificationModel : AbstractViewModel, IPNIODeviceIdentificationBase
    {
        string _stationName = string.Empty;
        byte[] _ipAddress = new byte[4];
        byte[] _subnetMask = new byte[4];
        byte[] _defaultGateway = new byte[4];

        public string StationName
        {
            get { return _stationName; }
            set { _stationName = value ?? string.Empty; NotifyPropertyChanged("StationName"); }
        }

        public byte[] IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value ?? new byte[4]; NotifyPropertyChanged("IPAddress"); }
        }

        public byte[] SubnetMask
        {
            get { return _subnetMask; }
            set { _subnetMask = value ?? new byte[4]; NotifyPropertyChanged("SubnetMask"); }
        }

        public byte[] DefaultGateway
        {
            get { return _defaultGateway; }
            set { _defaultGateway = value ?? new byte[4]; NotifyPropertyChanged("DefaultGateway"); }
        }

        string[] _loaded = new string[4];

        string[] Texts()
        {
            return new[] { StationName, Util.FormatUtil.CreateIP(IPAddress), Util.FormatUtil.CreateIP(SubnetMask), Util.FormatUtil.CreateIP(DefaultGateway) };
        }

        public override void LoadData(IConnector con)
        {
            IParameterSet parameters = con.HostParameterSet;
            StationName = PNIOConfig.TextOf(parameters, ProfinetMasterConstants.PARAMETERSTATIONNAME) ?? string.Empty;
            IPAddress = ReadIP(parameters, ProfinetMasterConstants.PARAMETERIPADDRESS);
            SubnetMask = ReadIP(parameters, ProfinetMasterConstants.PARAMETERNETMASK);
            DefaultGateway = ReadIP(parameters, ProfinetMasterConstants.PARAMETERGATEWAY);
            _loaded = Texts();
        }

        public override void SaveData(IConnector con)
        {
            IParameterSet parameters = con.HostParameterSet;
            long[] ids = { ProfinetMasterConstants.PARAMETERSTATIONNAME, ProfinetMasterConstants.PARAMETERIPADDRESS, ProfinetMasterConstants.PARAMETERNETMASK, ProfinetMasterConstants.PARAMETERGATEWAY };
            string[] names = { "StationName", "IPAddress", "SubnetMask", "DefaultGateway" };
            string[] texts = Texts();
            for (int i = 0; i < ids.Length; i++)
            {
                if (texts[i] != _loaded[i])
                    WriteText(parameters, ids[i], names[i], texts[i]);
            }
            _loaded = texts;
        }

        internal static byte[] ReadIP(IParameterSet parameters, long id)
        {
            return Util.IPTool.ParseIP(PNIOConfig.TextOf(parameters, id)) ?? new byte[4];
        }

        /// <summary>Writes the value into the parameter (added as a string parameter when the connector has none).</summary>
        internal static void WriteText(IParameterSet parameters, long id, string name, string value)
        {
            IParameter parameter = parameters.Contains(id)
                ? parameters.GetParameter(id)
                : parameters.AddParameter(id, name, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
            parameter.Value = value;
        }
    }

    /// <summary>The identification of a PROFINET device (the page shows its MAC address, as a scan reported it; none: zeros).</summary>
    internal class SlaveModel : IdentificationModel
    {
        public byte[] Mac { get; set; } = new byte[6];
    }

    /// <summary>The identification of a device edited apart from its controller's configuration.</summary>
    internal class DeviceModel : IdentificationModel
    {
    }

    /// <summary>
    /// The identification of a controller with the address range it gives its devices (parameters 384..387) and its
    /// watchdog (512: the interval in ms; 0: off).
    /// </summary>
    internal class MasterModel : IdentificationModel
    {
        byte[] _first = new byte[4], _last = new byte[4], _mask = new byte[4], _gateway = new byte[4];
        ushort _watchdogInterval;
        bool _watchdogActive;

        public byte[] FirstIPAddress { get { return _first; } set { _first = value ?? new byte[4]; NotifyPropertyChanged("FirstIPAddress"); } }
        public byte[] LastIPAddress { get { return _last; } set { _last = value ?? new byte[4]; NotifyPropertyChanged("LastIPAddress"); } }
        public byte[] DefaultSlaveSubnetMask { get { return _mask; } set { _mask = value ?? new byte[4]; NotifyPropertyChanged("DefaultSlaveSubnetMask"); } }
        public byte[] DefaultSlaveGateway { get { return _gateway; } set { _gateway = value ?? new byte[4]; NotifyPropertyChanged("DefaultSlaveGateway"); } }
        public ushort WatchdogInterval { get { return _watchdogInterval; } set { _watchdogInterval = value; NotifyPropertyChanged("WatchdogInterval"); } }
        public bool WatchdogActive { get { return _watchdogActive; } set { _watchdogActive = value; NotifyPropertyChanged("WatchdogActive"); } }

        /// <summary>Whether the controller has a watchdog parameter at all.</summary>
        public bool WatchdogEnabled { get; private set; }

        public override void LoadData(IConnector con)
        {
            base.LoadData(con);
            IParameterSet parameters = con.HostParameterSet;
            FirstIPAddress = ReadIP(parameters, ProfinetMasterConstants.PARAMETERFIRSTIPADDRESS);
            LastIPAddress = ReadIP(parameters, ProfinetMasterConstants.PARAMETERLASTIPADDRESS);
            DefaultSlaveSubnetMask = ReadIP(parameters, ProfinetMasterConstants.PARAMETERDEFAULTNETMASK);
            DefaultSlaveGateway = ReadIP(parameters, ProfinetMasterConstants.PARAMETERDEFAULTGATEWAY);
            WatchdogEnabled = parameters.Contains(ProfinetMasterConstants.PARAMETERWATCHDOG);
            ushort interval = (ushort)PNIOConfig.NumberOf(parameters, ProfinetMasterConstants.PARAMETERWATCHDOG);
            WatchdogActive = interval > 0;
            WatchdogInterval = interval;
        }

        public override void SaveData(IConnector con)
        {
            base.SaveData(con);
            IParameterSet parameters = con.HostParameterSet;
            WriteText(parameters, ProfinetMasterConstants.PARAMETERFIRSTIPADDRESS, "FirstIPAddress", Util.FormatUtil.CreateIP(FirstIPAddress));
            WriteText(parameters, ProfinetMasterConstants.PARAMETERLASTIPADDRESS, "LastIPAddress", Util.FormatUtil.CreateIP(LastIPAddress));
            WriteText(parameters, ProfinetMasterConstants.PARAMETERDEFAULTNETMASK, "DefaultSubnetMask", Util.FormatUtil.CreateIP(DefaultSlaveSubnetMask));
            WriteText(parameters, ProfinetMasterConstants.PARAMETERDEFAULTGATEWAY, "DefaultGateway", Util.FormatUtil.CreateIP(DefaultSlaveGateway));
            if (WatchdogEnabled)
                parameters.GetParameter(ProfinetMasterConstants.PARAMETERWATCHDOG).Value = (WatchdogActive ? WatchdogInterval : 0).ToString();
        }
    }
}
