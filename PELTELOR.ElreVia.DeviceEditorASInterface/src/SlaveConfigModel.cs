// Written for this build: the AS-Interface plug-in's own view model of the slave configuration page (not shipped).
using PELTELOR.ElreVia.DeviceEditorASInterface.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
    /// <summary>
    /// The slave's address, IO and ID codes and parameter (bits) as the slave configuration page binds them; loaded from
    /// and saved into the slave connector's configuration parameter (through <see cref="SlaveConfig"/>).
    /// </summary>
    internal class SlaveConfigModel : AbstractViewModel
    {
        readonly SlaveConfig _slaveConfig = new SlaveConfig();
        readonly ASiAddressManager _addressManager = new ASiAddressManager();

        public SlaveConfig SlaveConfig { get { return _slaveConfig; } }

        public ASiAddressManager AddressManager { get { return _addressManager; } }

        /// <summary>The address as text ("5", "5A", "5B"); a text that is no address is not taken.</summary>
        public string Address
        {
            get { return ASiAddressParser.Format(_slaveConfig.Address); }
            set
            {
                byte address;
                if (value != null && ASiAddressParser.TryParseAddress(value, out address))
                    _slaveConfig.Address = address;
                NotifyPropertyChanged("Address");
            }
        }

        public byte IoCode
        {
            get { return _slaveConfig.IoCode; }
            set { _slaveConfig.IoCode = value; NotifyPropertyChanged("IoCode"); }
        }

        public byte IdCode0
        {
            get { return _slaveConfig.IdCode0; }
            set { _slaveConfig.IdCode0 = value; NotifyPropertyChanged("IdCode0"); NotifyPropertyChanged("ParameterBit3Enabled"); }
        }

        public byte IdCode1
        {
            get { return _slaveConfig.IdCode1; }
            set { _slaveConfig.IdCode1 = value; NotifyPropertyChanged("IdCode1"); }
        }

        public byte IdCode2
        {
            get { return _slaveConfig.IdCode2; }
            set { _slaveConfig.IdCode2 = value; NotifyPropertyChanged("IdCode2"); }
        }

        /// <summary>The parameter nibble (bits 0..3).</summary>
        public byte Parameter
        {
            get { return _slaveConfig.Parameter; }
            set
            {
                _slaveConfig.Parameter = (byte)(value & 0x0F);
                NotifyPropertyChanged("Parameter");
                for (int i = 0; i < 4; i++)
                    NotifyPropertyChanged("ParameterBit" + i);
            }
        }

        bool GetBit(int nBit) { return (_slaveConfig.Parameter & (1 << nBit)) != 0; }

        void SetBit(int nBit, bool bValue)
        {
            Parameter = (byte)(bValue ? _slaveConfig.Parameter | (1 << nBit) : _slaveConfig.Parameter & ~(1 << nBit));
        }

        public bool ParameterBit0 { get { return GetBit(0); } set { SetBit(0, value); } }
        public bool ParameterBit1 { get { return GetBit(1); } set { SetBit(1, value); } }
        public bool ParameterBit2 { get { return GetBit(2); } set { SetBit(2, value); } }
        public bool ParameterBit3 { get { return GetBit(3); } set { SetBit(3, value); } }

        /// <summary>Parameter bit 3 of an A/B slave (ID code A) selects the A or B address: not for the user.</summary>
        public bool ParameterBit3Enabled { get { return _slaveConfig.IdCode0 != 0xA; } }

        /// <summary>The descriptions of the parameter bits (the slave's description names none in this build: empty).</summary>
        public string P0Description { get; private set; } = string.Empty;
        public string P1Description { get; private set; } = string.Empty;
        public string P2Description { get; private set; } = string.Empty;
        public string P3Description { get; private set; } = string.Empty;

        /// <summary>IO and ID codes are edited only for a generic slave (its device parameter 100); else they are the device's.</summary>
        public bool IsProfileEditable { get; private set; }

        /// <summary>Writing the parameter to the slave online needs a slave below a master connector.</summary>
        public bool ProjectSlaveSupported { get; private set; }

        public override void LoadData(IConnector con)
        {
            _slaveConfig.LoadData(con);
            IDeviceObject device = con.GetDeviceObject();
            IsProfileEditable = device != null && _slaveConfig.CheckGenericDevice(device);
            ProjectSlaveSupported = ConfigManager.GetParentConnector(con) != null;
            NotifyPropertyChanged("Address");
            NotifyPropertyChanged("IoCode");
            NotifyPropertyChanged("IdCode0");
            NotifyPropertyChanged("IdCode1");
            NotifyPropertyChanged("IdCode2");
            NotifyPropertyChanged("Parameter");
        }

        public override void SaveData(IConnector con)
        {
            _slaveConfig.SaveData(con);
        }
    }
}
