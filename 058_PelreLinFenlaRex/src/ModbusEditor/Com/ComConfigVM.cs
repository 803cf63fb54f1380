/*
 * View model for serial port settings that mirrors a ComConfigModel built lazily from the
 * connector context. Initialize fills the option lists from the model. Reload refreshes the model,
 * then copies its selections into the view model through the property setters. Most setters store
 * a value and push it to the model only when it changed; SelectTransMode forwards on every set.
 * DelayTime is range-checked against limits supplied by the model.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Com.Model;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    public class ComConfigVM : ValidatableViewModelBase
    {
        protected FenlaRex.Sdk.ConfigurableComponent.IConnectorContext _connectorContext;
        protected ComConfigModel _comConfigModel;
        protected string _selectPortType = string.Empty;
        private string _selectBaudRate;
        protected string _selectParity;
        protected string _selectDataBits;
        private string _selectStopBits;
        private uint _delayTime;
        private TransMode _selectTransMode;
        public ObservableCollection<string> PortTypeItems { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> BaudRateItems { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> ParityItems { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> DataBitsItems { get; private set; } = new ObservableCollection<string>();

        public ObservableCollection<string> StopBitsItems { get; private set; } = new ObservableCollection<string>();

        public ComConfigVM(FenlaRex.Sdk.ConfigurableComponent.IConnectorContext connectorContext)
        {
            _connectorContext = connectorContext;
        }

        /// <summary>
        /// Replaces the collection instances rather than filling the existing ones. The model's
        /// lists are copied, so later edits to these collections do not change the model.
        /// </summary>
        public virtual void Initialize()
        {
            PortTypeItems = new ObservableCollection<string>(ComConfigModel.PortTypeItems);
            BaudRateItems = new ObservableCollection<string>(ComConfigModel.BaudRateItems);
            ParityItems = new ObservableCollection<string>(ComConfigModel.ParityItems);
            DataBitsItems = new ObservableCollection<string>(ComConfigModel.DataBitsItems);
            StopBitsItems = new ObservableCollection<string>(ComConfigModel.StopBitsItems);
        }
        /// <summary>
        /// The model reloads first, so InitializeData reads the fresh values.
        /// </summary>
        public void Reload()
        {
            ComConfigModel.Reload();
            InitializeData();
        }

        /// <summary>
        /// Order matters here. SelectDataBits is assigned before SelectTransMode, so when the mode
        /// is RTU the data bits are then overwritten with the model's DefaultRTUDataBits.
        /// </summary>
        protected virtual void InitializeData()
        {
            SelectPortType = ComConfigModel.SelectPortType;
            SelectBaudRate = ComConfigModel.SelectBaudRate;
            SelectParity = ComConfigModel.SelectParity;
            SelectDataBits = ComConfigModel.SelectDataBits;
            SelectStopBits = ComConfigModel.SelectStopBits;
            SelectTransMode = ComConfigModel.SelectTransMode;
            DelayTime = ComConfigModel.DelayTime;
        }

        /// <summary>
        /// The model is created on first access from the constructor's connector context. Derived
        /// classes can override this property to supply a different model.
        /// </summary>
        public virtual ComConfigModel ComConfigModel
        {
            get
            {
                if (_comConfigModel == null)
                {
                    _comConfigModel = new ComConfigModel(_connectorContext);
                }
                return _comConfigModel;
            }
        }

        public virtual string SelectPortType
        {
            get { return _selectPortType; }
            set
            {
                // The equality guard keeps an unchanged value from being written to the model
                // again.
                if (_selectPortType != value)
                {
                    Set(ref _selectPortType, value);
                    ComConfigModel.SelectPortType = value;
                }
            }
        }

        public string SelectBaudRate
        {
            get { return _selectBaudRate; }
            set
            {
                if (_selectBaudRate != value)
                {
                    Set(ref _selectBaudRate, value);
                    ComConfigModel.SelectBaudRate = value;
                }
            }
        }

        public string SelectParity
        {
            get { return _selectParity; }
            set
            {
                if (_selectParity != value)
                {
                    Set(ref _selectParity, value);
                    ComConfigModel.SelectParity = value;
                }
            }
        }

        public virtual string SelectDataBits
        {
            get { return _selectDataBits; }
            set
            {
                if (_selectDataBits != value)
                {
                    Set(ref _selectDataBits, value);
                    ComConfigModel.SelectDataBits = value;
                }
            }
        }

        public string SelectStopBits
        {
            get { return _selectStopBits; }
            set
            {
                if (_selectStopBits != value)
                {
                    Set(ref _selectStopBits, value);
                    ComConfigModel.SelectStopBits = value;
                }
            }
        }

        public uint DelayTime
        {
            get { return _delayTime; }
            set
            {
                if (_delayTime != value)
                {
                    Set(ref _delayTime, value);
                    ComConfigModel.DelayTime = value;
                }
            }
        }

        /// <summary>
        /// Shows the same range text that ValidateDelayTime returns on failure.
        /// </summary>
        public string DelayTimeTooltip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.VALUE_RANGE, DelayTimeMinVal, DelayTimeMaxVal);
            }
        }

        public uint DelayTimeMaxVal { get { return ComConfigModel.DelayTimeMaxVal; } }

        public uint DelayTimeMinVal { get { return ComConfigModel.DelayTimeMinVal; } }

        public bool IsDelayTimeWritable { get { return ComConfigModel.IsDelayTimeWritable; } }

        public TransMode SelectTransMode
        {
            get { return _selectTransMode; }
            set
            {
                // Unlike the other setters, this one has no equality guard. Every assignment is
                // forwarded to the model and reapplies the RTU data-bits default.
                SetPropertyUpdate(ref _selectTransMode, value, nameof(SelectTransMode));
                ComConfigModel.SelectTransMode = value;
                if (Equals(value, TransMode.RTU))
                {
                    SelectDataBits = ComConfigModel.DefaultRTUDataBits;
                }
            }
        }

        /// <summary>
        /// Both bounds are inclusive. For example, with a range of 1 to 10, a value of 11 returns
        /// the range message and 10 returns an empty string.
        /// </summary>
        [PropertyValidate(nameof(DelayTime))]
        public string ValidateDelayTime(uint value)
        {
            if (value < DelayTimeMinVal || value > DelayTimeMaxVal)
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.VALUE_RANGE, DelayTimeMinVal, DelayTimeMaxVal);
            }
            return string.Empty;
        }
    }
}
