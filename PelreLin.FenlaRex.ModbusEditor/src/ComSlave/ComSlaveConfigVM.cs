// Missing code of part 058, written for this build from its callers (the serial slave's general page, and the TCP slave
// page's view model that derives from it): the view model of a stand-alone serial slave: its COM id and the device start
// address, quantity and Modbus start address of each register and coil area, each written to the device when changed.
using System.Runtime.CompilerServices;
using PelreLin.FenlaRex.ModbusEditor.Common.Model;
using PelreLin.FenlaRex.ModbusEditor.MVVM;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComSlave
{
    public class ComSlaveConfigVM : ValidatableObservableObject
    {
        private readonly IConnectorContext _connectorContext;

        protected SlaveStandaloneConfig _standaloneConfig;

        private ushort? _comId;
        private uint? _mwRegDevStartAddr, _mwRegQuantity, _mwRegStartAddr;
        private uint? _qwRegDevStartAddr, _qwRegQuantity, _qwRegStartAddr;
        private uint? _iwRegDevStartAddr, _iwRegQuantity, _iwRegStartAddr;
        private uint? _mwCoilsDevStartAddr, _mwCoilsQuantity, _mwCoilsStartAddr;
        private uint? _qwCoilsDevStartAddr, _qwCoilsQuantity, _qwCoilsStartAddr;
        private uint? _iwCoilsDevStartAddr, _iwCoilsQuantity, _iwCoilsStartAddr;

        public ComSlaveConfigVM(IConnectorContext connectorContext)
        {
            _connectorContext = connectorContext;
        }

        public SlaveStandaloneConfig StandaloneConfig => _standaloneConfig;

        /// <summary>Reads the slave's settings from the device (nothing is written back).</summary>
        public virtual void Initialize()
        {
            var device = _connectorContext.GetDevice(false);
            var provider = new ConnectorEditorObjectProvider(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, _connectorContext.GetConnectorEditorFrame());
            var config = new ComSlaveStandaloneConfig(provider, null);
            _standaloneConfig = config;
            config.Initialize(ComSlaveConstants.COM_SLAVE_CONNECTOR_ID, ComSlaveConstants.PARAM_ID_SLAVE_ADDRESS_INFORMATION);
            config.LoadConfiguration();
            _comId = config.ComId.Value;
            InitializeData(config);
        }

        /// <summary>Reads the settings from the device again.</summary>
        public virtual void Reload()
        {
            _standaloneConfig.LoadConfiguration();
            ComId = (_standaloneConfig as ComSlaveStandaloneConfig)?.ComId.Value;
            InitializeData(_standaloneConfig);
        }

        /// <summary>Shows the areas of the configuration.</summary>
        protected void InitializeData(SlaveStandaloneConfig config)
        {
            MWRegDevStartAddr = config.MWRegDevStartAddr.Value;
            MWRegQuantity = config.MWRegQuantity.Value;
            MWRegStartAddr = config.MWRegStartAddr.Value;
            QWRegDevStartAddr = config.QWRegDevStartAddr.Value;
            QWRegQuantity = config.QWRegQuantity.Value;
            QWRegStartAddr = config.QWRegStartAddr.Value;
            IWRegDevStartAddr = config.IWRegDevStartAddr.Value;
            IWRegQuantity = config.IWRegQuantity.Value;
            IWRegStartAddr = config.IWRegStartAddr.Value;
            MWCoilsDevStartAddr = config.MWCoilsDevStartAddr.Value;
            MWCoilsQuantity = config.MWCoilsQuantity.Value;
            MWCoilsStartAddr = config.MWCoilsStartAddr.Value;
            QWCoilsDevStartAddr = config.QWCoilsDevStartAddr.Value;
            QWCoilsQuantity = config.QWCoilsQuantity.Value;
            QWCoilsStartAddr = config.QWCoilsStartAddr.Value;
            IWCoilsDevStartAddr = config.IWCoilsDevStartAddr.Value;
            IWCoilsQuantity = config.IWCoilsQuantity.Value;
            IWCoilsStartAddr = config.IWCoilsStartAddr.Value;
        }

        /// <summary>The slave's COM id; an empty value is kept here, not written.</summary>
        public ushort? ComId
        {
            get { return _comId; }
            set
            {
                var config = _standaloneConfig as ComSlaveStandaloneConfig;
                if (value.HasValue && config != null && !Equals(_comId, value))
                {
                    config.ComId.Value = value.Value;
                }
                Set(ref _comId, value);
            }
        }

        public uint? MWRegDevStartAddr { get => _mwRegDevStartAddr; set => SetArea(ref _mwRegDevStartAddr, value, _standaloneConfig?.MWRegDevStartAddr); }
        public uint? MWRegQuantity { get => _mwRegQuantity; set => SetArea(ref _mwRegQuantity, value, _standaloneConfig?.MWRegQuantity); }
        public uint? MWRegStartAddr { get => _mwRegStartAddr; set => SetArea(ref _mwRegStartAddr, value, _standaloneConfig?.MWRegStartAddr); }
        public uint? QWRegDevStartAddr { get => _qwRegDevStartAddr; set => SetArea(ref _qwRegDevStartAddr, value, _standaloneConfig?.QWRegDevStartAddr); }
        public uint? QWRegQuantity { get => _qwRegQuantity; set => SetArea(ref _qwRegQuantity, value, _standaloneConfig?.QWRegQuantity); }
        public uint? QWRegStartAddr { get => _qwRegStartAddr; set => SetArea(ref _qwRegStartAddr, value, _standaloneConfig?.QWRegStartAddr); }
        public uint? IWRegDevStartAddr { get => _iwRegDevStartAddr; set => SetArea(ref _iwRegDevStartAddr, value, _standaloneConfig?.IWRegDevStartAddr); }
        public uint? IWRegQuantity { get => _iwRegQuantity; set => SetArea(ref _iwRegQuantity, value, _standaloneConfig?.IWRegQuantity); }
        public uint? IWRegStartAddr { get => _iwRegStartAddr; set => SetArea(ref _iwRegStartAddr, value, _standaloneConfig?.IWRegStartAddr); }
        public uint? MWCoilsDevStartAddr { get => _mwCoilsDevStartAddr; set => SetArea(ref _mwCoilsDevStartAddr, value, _standaloneConfig?.MWCoilsDevStartAddr); }
        public uint? MWCoilsQuantity { get => _mwCoilsQuantity; set => SetArea(ref _mwCoilsQuantity, value, _standaloneConfig?.MWCoilsQuantity); }
        public uint? MWCoilsStartAddr { get => _mwCoilsStartAddr; set => SetArea(ref _mwCoilsStartAddr, value, _standaloneConfig?.MWCoilsStartAddr); }
        public uint? QWCoilsDevStartAddr { get => _qwCoilsDevStartAddr; set => SetArea(ref _qwCoilsDevStartAddr, value, _standaloneConfig?.QWCoilsDevStartAddr); }
        public uint? QWCoilsQuantity { get => _qwCoilsQuantity; set => SetArea(ref _qwCoilsQuantity, value, _standaloneConfig?.QWCoilsQuantity); }
        public uint? QWCoilsStartAddr { get => _qwCoilsStartAddr; set => SetArea(ref _qwCoilsStartAddr, value, _standaloneConfig?.QWCoilsStartAddr); }
        public uint? IWCoilsDevStartAddr { get => _iwCoilsDevStartAddr; set => SetArea(ref _iwCoilsDevStartAddr, value, _standaloneConfig?.IWCoilsDevStartAddr); }
        public uint? IWCoilsQuantity { get => _iwCoilsQuantity; set => SetArea(ref _iwCoilsQuantity, value, _standaloneConfig?.IWCoilsQuantity); }
        public uint? IWCoilsStartAddr { get => _iwCoilsStartAddr; set => SetArea(ref _iwCoilsStartAddr, value, _standaloneConfig?.IWCoilsStartAddr); }

        /// <summary>Writes a changed value to its area's component (an empty value is only shown); then shows it.</summary>
        private void SetArea(ref uint? field, uint? value, UInt32Component component, [CallerMemberName] string propertyName = null)
        {
            if (value.HasValue && component != null && !Equals(field, value))
            {
                component.Value = value.Value;
            }
            Set(ref field, value, propertyName);
        }
    }
}
