/*
 * Gathers the COM connector's serial settings into one component for the editor. The constructor
 * wraps each setting in a component that reads one COM connector parameter through a
 * ConnectorParameterProvider. It fills the choice lists from the enumerated settings, then loads
 * every value and registers it by name in _subComponents. LoadConfiguration later reloads through
 * the base class, and the TransMode property exposes the mode component as a plain enum value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    public class ComConfigParser : BoolComponent
    {
        #region Fields & Properties
        public EnumerationComponent<EnumerationClass> PortType;
        public EnumerationComponent<EnumerationClass> BaudRate;
        public EnumerationComponent<EnumerationClass> Parity;
        public EnumerationComponent<EnumerationClass> DataBits;
        public EnumerationComponent<EnumerationClass> StopBits;
        public UInt32Component DelayTime;
        /// <summary>
        /// Kept private and reached only through the TransMode property.
        /// </summary>
        private readonly EnumComponent<TransMode> _transMode;
        public ObservableCollection<EnumerationClass> PortTypeItems { get; }
        public ObservableCollection<EnumerationClass> BaudRateItems { get; }
        public ObservableCollection<EnumerationClass> ParityItems { get; }
        public ObservableCollection<EnumerationClass> DataBitsItems { get; }
        public ObservableCollection<EnumerationClass> StopBitsItems { get; }

        public TransMode TransMode
        {
            get
            {
                return _transMode.Value;
            }

            set
            {
                // Writes only on a real change, so assigning the current mode leaves the component
                // untouched.
                if (!Equals(value, _transMode.Value))
                {
                    _transMode.Value = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Passes null to the base and creates _subComponents here, because InitData needs the
        /// dictionary before it registers anything.
        /// </summary>
        public ComConfigParser(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            PortType =
                new EnumerationComponent<EnumerationClass>(
                    new ConnectorParameterProvider(devObjProvider, devObjIdentifier, (int) (ConnectorId.COM),
                        1L));
            BaudRate =
                new EnumerationComponent<EnumerationClass>(
                    new ConnectorParameterProvider(devObjProvider, devObjIdentifier, (int) (ConnectorId.COM),
                        4L));
            Parity =
                new EnumerationComponent<EnumerationClass>(
                    new ConnectorParameterProvider(devObjProvider, devObjIdentifier, (int) (ConnectorId.COM),
                        7L));
            DataBits =
                new EnumerationComponent<EnumerationClass>(
                    new ConnectorParameterProvider(devObjProvider, devObjIdentifier, (int) (ConnectorId.COM),
                        6L));
            StopBits =
                new EnumerationComponent<EnumerationClass>(
                    new ConnectorParameterProvider(devObjProvider, devObjIdentifier, (int) (ConnectorId.COM),
                        8L));
            _transMode =
                new EnumComponent<TransMode>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                    (int) (ConnectorId.COM), 9L));
            DelayTime =
                new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier,
                    (int) (ConnectorId.COM), 10L));

            // The choice lists are read once from the enumeration components and kept as
            // properties; they are taken before InitData loads the current values.
            PortTypeItems = PortType.GetEnumerationValues();
            BaudRateItems = BaudRate.GetEnumerationValues();
            ParityItems = Parity.GetEnumerationValues();
            DataBitsItems = DataBits.GetEnumerationValues();
            StopBitsItems = StopBits.GetEnumerationValues();
            InitData();
        }

        #region Public methods

        public void LoadConfiguration()
        {
            // Delegates to the inherited LoadConfigData; the component fields themselves are not
            // recreated.
            LoadConfigData();
        }
        #endregion

        #region Private methods

        private void InitData()
        {
            // Each setting is loaded and stored under a fixed key. The load results are ignored,
            // so a component is registered even when its load fails.
            LoadProperty(_transMode, "TransMode");
            LoadProperty(PortType, "PortType");
            LoadProperty(BaudRate, "BaudRate");
            LoadProperty(Parity, "Parity");
            LoadProperty(DataBits, "DataBits");
            LoadProperty(StopBits, "StopBits");
            LoadProperty(DelayTime, "DelayTime");
        }

        /// <summary>
        /// Loads the component's stored value, then adds it to _subComponents under propertyName.
        /// Any entry with that key is replaced, so a repeated call cannot throw a duplicate-key
        /// error. Returns the load result unchanged.
        /// </summary>
        protected bool LoadProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            var result = property.LoadConfigData();
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
            }
            else
            {
                _subComponents.Add(propertyName, property);
            }

            return result;
        }
        #endregion
    }
}
