using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using IConnectorContext = PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface.IConnectorContext;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    /// <summary>
    /// Editor model that mirrors the serial link settings held by FModbusConfigParser; each setter
    /// stores the value locally and writes it straight back to the parser, so the view and the
    /// parser stay in step.
    /// </summary>
    internal class FModbusConfigModel : BaseConfigModel<FModbusConfigParser>
    {
        #region Fields

        /// <summary>
        /// Length of the formatted data that includes data bits, parity, and stop bits.
        /// </summary>
        private const int FORMATTED_DATABITS_PARITY_STOPBITS_LENGTH = 3;

        /// <summary>
        /// Represents default RTU data bits.
        /// </summary>
        private const string DEFAULT_RTU_DATA_BITS = "8";

        /// <summary>
        /// Represents comma.
        /// </summary>
        private const string COMMA = ",";

        /// <summary>
        /// Represents position of data bits.
        /// </summary>
        private const int DATA_BITS_POSITION = 0;

        /// <summary>
        /// Represents position of stop bits.
        /// </summary>
        private const int STOP_BITS_POSITION = 2;

        /// <summary>
        /// Represents position of parity.
        /// </summary>
        private const int PARITY_POSITION = 1;

        /// <summary>
        /// A boolean value indicates whether the data has been initialized or not.
        /// </summary>
        private bool _isInitialize = false;

        /// <summary>
        /// A boolean value indicates whether alarm is enabled or not.
        /// </summary>
        private bool _alarmEnabled;

        /// <summary>
        /// Represents selected data bits.
        /// </summary>
        private string _selectDataBits;

        /// <summary>
        /// Represents selected stop bits.
        /// </summary>
        private string _selectStopBits;

        /// <summary>
        /// Represents selected parity.
        /// </summary>
        private ParityType _selectParity;

        /// <summary>
        /// Represents a collection of data bits values.
        /// </summary>
        protected ICollection<string> _dataBitsItems;

        /// <summary>
        /// Represents a collection of stop bits values.
        /// </summary>
        protected ICollection<string> _stopBitsItems;

        /// <summary>
        /// Represents a collection of parity values.
        /// </summary>
        protected ICollection<ParityType> _parityItems;

        /// <summary>
        /// Represents the selected Baud rate.
        /// </summary>
        private string _selectBaudRate;

        /// <summary>
        /// Represents a collection of baud-rates.
        /// </summary>
        protected ICollection<string> _baudRateItems;

        /// <summary>
        /// An int that represents the delay time.
        /// </summary>
        private uint _delayTime;

        /// <summary>
        /// Represents the selected transmission mode.
        /// </summary>
        private TransMode _selectTransMode;

        /// <summary>
        /// Represents a collection of transmission mode.
        /// </summary>
        protected ICollection<TransMode> transModeItems;

        /// <summary>
        /// A boolean value that represents whether the exchange is enabled or not.
        /// </summary>
        private bool _dataExchangeEnable;

        /// <summary>
        /// An int that represents the station ID of connected slave device.
        /// </summary>
        private int _stationId;

        /// <summary>
        /// A string that represents the selected working mode type.
        /// </summary>
        public string _selectOPMode;

        /// <summary>
        /// A Enumerable of workin mode type values.
        /// </summary>
        protected IList<string> _opModeItems;

        /// <summary>
        /// A boolean value that represents scanning of slave or not.
        /// </summary>
        private bool _autoScanEnabeld;

        /// <summary>
        /// An int that represents the retry count of exchange with the slave device.
        /// </summary>
        private uint _retryCount;

        /// <summary>
        ///  An int that represents the Cycle Time.
        /// </summary>
        private uint _cycleTime;

        /// <summary>
        /// An int that represents the Connection Time Out.
        /// </summary>
        private uint _connectionTimeOut;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of <see cref="FModbusConfigModel"/>.
        /// </summary>
        /// <param name="connectorContext">The interface for the driver communicaiton with the system.</param>
        internal FModbusConfigModel(IConnectorContext connectorContext) : base(connectorContext)
        {
            // The data bits, parity and stop bits lists are built once here from the parser's
            // combined entries, so they must exist before InitializeData looks up the current
            // selection in them.
            InitDataBitsParityStopBitsItems();
        }

        #endregion

        #region Override methods
        /// <summary>
        /// Loads every value from the parser into the model; the _isInitialize flag is set for the
        /// whole load so the OP mode and auto scan setters skip ReassignCheckSum while values are
        /// only being read back.
        /// </summary>
        protected override void InitializeData()
        {
            this._isInitialize = true;

            // OP mode is loaded right after baud rate and before the other values, while
            // _isInitialize is still true, so its setter writes the parser value back without
            // reassigning the checksum.
            this.SelectBaudRate = GetCollectionSelection(BaudRateItems, ConfigParser.BaudRateItems,
                ConfigParser.BaudRate);
            this.SelectOPMode = GetCollectionSelection(OPModeItems, ConfigParser.OPModeItems,
                ConfigParser.OPMode);
            // Sets the data bits, parity and stop bits fields directly instead of through the
            // properties, so BuildFormarttedData does not write the combined value back to the
            // parser during load.
            GetCollectionSelection();

            this.DelayTime = ConfigParser.DelayTime.Value;
            this.DataExchangeEnable = ConfigParser.DataExchangeEnable;
            // If no item matches the stored number, FirstOrDefault yields the enum's default value
            // rather than failing.
            this.SelectTransMode = TransModeItems.FirstOrDefault(item => (int)item == ConfigParser.TransMode.Value);
            this.StationId = ConfigParser.StationId.Value;
            this.CycleTime = ConfigParser.CycleTime.Value;
            this.RretryCount = ConfigParser.RretryCount.Value;
            this.ConnectionTimeOut = ConfigParser.ConnectionTimeOut.Value;
            // The parser stores flags as numbers; any nonzero value loads as true, and the setter
            // writes 1 or 0 back.
            this.AlarmEnabled = Convert.ToBoolean(ConfigParser.AlarmEnabled.Value);
            this.AutoScanEnabled = Convert.ToBoolean(ConfigParser.AutoScanEnabled.Value);

            // Cleared last so later user edits to OP mode or auto scan reassign the checksum
            // again.
            this._isInitialize = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicates whether alarm is enabled or not.
        /// </summary>
        public bool AlarmEnabled
        {
            get => _alarmEnabled;
            set
            {
                if (_alarmEnabled == value)
                {
                    return;
                }

                _alarmEnabled = value;
                ConfigParser.AlarmEnabled.Value = Convert.ToUInt32(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected data bits.
        /// </summary>
        public string SelectDataBits
        {
            get => _selectDataBits;
            set
            {
                if (_selectDataBits == value)
                {
                    return;
                }

                // The parser keeps one combined entry for all three serial format parts, so
                // changing any one part rebuilds the whole entry.
                _selectDataBits = value;
                BuildFormarttedData();
            }
        }

        /// <summary>
        /// Gets or sets the selected stop bits.
        /// </summary>
        public string SelectStopBits
        {
            get => _selectStopBits;
            set
            {
                if (_selectStopBits == value)
                {
                    return;
                }

                _selectStopBits = value;
                BuildFormarttedData();
            }
        }

        /// <summary>
        /// Gets or sets the selected parity.
        /// </summary>
        public ParityType SelectParity
        {
            get => _selectParity;
            set
            {
                if (_selectParity == value)
                {
                    return;
                }

                _selectParity = value;
                BuildFormarttedData();
            }
        }

        /// <summary>
        /// Gets all the data bits values.
        /// </summary>
        public ICollection<string> DataBitsItems
        {
            get
            {
                if (_dataBitsItems == null)
                {
                    _dataBitsItems = new List<string>();
                }

                return _dataBitsItems;
            }
        }

        /// <summary>
        /// Gets all the stop bits values.
        /// </summary>
        public ICollection<string> StopBitsItems
        {
            get
            {
                if (_stopBitsItems == null)
                {
                    _stopBitsItems = new List<string>();
                }

                return _stopBitsItems;
            }
        }

        /// <summary>
        /// Gets all the parity values.
        /// </summary>
        public ICollection<ParityType> ParityItems
        {
            get
            {
                if (_parityItems == null)
                {
                    _parityItems = new List<ParityType>();
                }

                return _parityItems;
            }
        }

        /// <summary>
        /// Gets or sets the selected baud rate.
        /// </summary>
        public string SelectBaudRate
        {
            get => _selectBaudRate;
            set
            {
                if (_selectBaudRate != value)
                {
                    _selectBaudRate = value;
                    // The visible name is matched ignoring case; a name that is not in the
                    // parser's list makes FirstOrDefault return null and reading DDFValue then
                    // throws.
                    ConfigParser.BaudRate.Value = ConfigParser.BaudRateItems.FirstOrDefault(item =>
                       item.VisibleName.Equals(value, StringComparison.InvariantCultureIgnoreCase)).DDFValue;
                }
            }
        }

        /// <summary>
        /// Gets all the baud-rate values.
        /// </summary>
        public ICollection<string> BaudRateItems
        {
            get
            {
                if (_baudRateItems == null)
                {
                    _baudRateItems = new List<string>();
                    // Filled once from the parser's items on first access; later changes to the
                    // parser's list are not picked up.
                    BuildUpCollection(_baudRateItems, ConfigParser.BaudRateItems);
                }

                return _baudRateItems;
            }
        }

        /// <summary>
        /// Gets or sets the Delay Time.
        /// </summary>
        public uint DelayTime
        {
            get => _delayTime;
            set
            {
                if (_delayTime == value)
                {
                    return;
                }

                _delayTime = value;
                ConfigParser.DelayTime.Value = value;
            }
        }

        /// <summary>
        /// Gets the Delay Time maximum.
        /// </summary>
        public uint DelayTimeMaxVal => ConfigParser.DelayTime.Range.Max();

        /// <summary>
        /// Gets the Delay Time minimum.
        /// </summary>
        public uint DelayTimeMinVal => ConfigParser.DelayTime.Range.Min();

        /// <summary>
        /// Gets or sets the transmission mode.
        /// </summary>
        public TransMode SelectTransMode
        {
            get => _selectTransMode;
            set
            {
                // NONE is always written through, even when it is already selected, so the parser
                // value is reset each time NONE is assigned.
                if (_selectTransMode == value && value != TransMode.None)
                {
                    return;
                }

                _selectTransMode = value;
                ConfigParser.TransMode.Value = (int)value;
            }
        }

        /// <summary>
        /// Gets all the transmission mode values.
        /// </summary>
        public ICollection<TransMode> TransModeItems
        {
            get
            {
                if (transModeItems == null)
                {
                    transModeItems = new List<TransMode>();
                    List<string> transModeNameItems = new List<string>();
                    // Each DDFValue is turned into a TransMode name by its numeric value; if a
                    // value has no name, the name is null.
                    ConfigParser.TransModeItems.ToList().ForEach(item => { transModeNameItems.Add(Enum.GetName(typeof(TransMode), item.DDFValue)); });
                    foreach (var item in transModeNameItems)
                    {
                        TransMode transMode;
                        // When parsing fails, transMode keeps the enum's default value and that
                        // value is still added, so one list entry is produced for each parser
                        // item.
                        Enum.TryParse(item, out transMode);
                        transModeItems.Add(transMode);
                    }
                }

                return transModeItems;
            }
        }

        /// <summary>
        /// Gets or sets a value indicates whether the exchange is enabled or not.
        /// </summary>
        public bool DataExchangeEnable
        {
            get => _dataExchangeEnable;
            set
            {
                if (_dataExchangeEnable == value)
                {
                    return;
                }

                _dataExchangeEnable = value;
                ConfigParser.DataExchangeEnable = value;
            }
        }

        /// <summary>
        /// Gets or sets the Station ID.
        /// </summary>
        public int StationId
        {
            get => _stationId;
            set
            {
                if (_stationId == value)
                {
                    return;
                }

                _stationId = value;
                ConfigParser.StationId.Value = value;
            }
        }

        /// <summary>
        /// Gets the station id maximum.
        /// </summary>
        public int StationIdMaxVal => ConfigParser.StationId.Range.Max();

        /// <summary>
        /// Gets the station id minimum.
        /// </summary>
        public int StationIdMinVal => ConfigParser.StationId.Range.Min();

        /// <summary>
        /// Gets or sets the working mode type.
        /// </summary>
        public string SelectOPMode
        {
            get => _selectOPMode;
            set
            {
                if (_selectOPMode != value)
                {
                    _selectOPMode = value;
                    ConfigParser.OPMode.Value = ConfigParser.OPModeItems.FirstOrDefault(item =>
                        item.VisibleName.Equals(value, StringComparison.InvariantCultureIgnoreCase)).DDFValue;

                    // Changing the OP mode outside the initial load makes the parser recompute its
                    // checksum.
                    if (!_isInitialize)
                    {
                        ConfigParser.ReassignCheckSum();
                    }

                }
            }
        }

        /// <summary>
        /// Gets all the working mode type values.
        /// </summary>
        public virtual IList<string> OPModeItems
        {
            get
            {
                if (_opModeItems == null)
                {
                    _opModeItems = new List<string>();
                    BuildUpCollection(_opModeItems, ConfigParser.OPModeItems);
                }

                return _opModeItems;
            }
        }

        /// <summary>
        /// Gets or sets a value indicates whether the scanning of slave is enabled or not.
        /// </summary>
        public bool AutoScanEnabled
        {
            get => _autoScanEnabeld;
            set
            {
                if (_autoScanEnabeld != value)
                {
                    _autoScanEnabeld = value;
                    ConfigParser.AutoScanEnabled.Value = Convert.ToUInt32(value);

                    // Same rule as OP mode: only a user change, not the initial load, reassigns
                    // the checksum.
                    if (!_isInitialize)
                    {
                        ConfigParser.ReassignCheckSum();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the retry count.
        /// </summary>
        public uint RretryCount
        {
            get => _retryCount;
            set
            {
                if (_retryCount == value)
                {
                    return;
                }

                _retryCount = value;
                ConfigParser.RretryCount.Value = value;
            }
        }

        /// <summary>
        /// Gets retry count maximum.
        /// </summary>
        public uint RretryCountMaxVal => ConfigParser.RretryCount.Range.Max();

        /// <summary>
        /// Gets retry count minimum.
        /// </summary>
        public uint RretryCountMinVal => ConfigParser.RretryCount.Range.Min();

        /// <summary>
        /// Gets or sets Cycle Time.
        /// </summary>
        public uint CycleTime
        {
            get => _cycleTime;
            set
            {
                if (_cycleTime == value)
                {
                    return;
                }

                _cycleTime = value;
                ConfigParser.CycleTime.Value = value;
            }
        }

        /// <summary>
        /// Gets cycle time maximum.
        /// </summary>
        public uint CycleTimeMaxVal => ConfigParser.CycleTime.Range.Max();

        /// <summary>
        /// Gets cycle time minimum.
        /// </summary>
        public uint CycleTimeMinVal => ConfigParser.CycleTime.Range.Min();

        /// <summary>
        /// Gets or sets Connection Time Out.
        /// </summary>
        public uint ConnectionTimeOut
        {
            get => _connectionTimeOut;
            set
            {
                if (_connectionTimeOut == value)
                {
                    return;
                }

                _connectionTimeOut = value;
                ConfigParser.ConnectionTimeOut.Value = value;
            }
        }

        /// <summary>
        /// Gets the Connection time out maximum.
        /// </summary>
        public uint ConnectionTimeOutMaxVal => ConfigParser.ConnectionTimeOut.Range.Max();

        /// <summary>
        /// Gets the Connection time out minimum.
        /// </summary>
        public uint ConnectionTimeOutMinVal => ConfigParser.ConnectionTimeOut.Range.Min();

        public IModbusExchangeService DataExchangeService
        {
            get => ConfigParser.DataExchangeService;
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Gets the default RTU data bits.
        /// </summary>
        /// <returns>Returns the default RTU data bits.</returns>
        internal string GetDefaultRTUDataBits()
        {
            foreach (string item in DataBitsItems)
            {
                // Returns the list's own entry equal to "8"; an empty string means the device
                // offers no 8-bit format.
                if (item.Equals(DEFAULT_RTU_DATA_BITS, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return item;
                }
            }

            return string.Empty;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the formatted data that includes data bits, parity, and stop bits.
        /// </summary>
        private void BuildFormarttedData()
        {
            // Builds the visible name in the parser's "data,parity,stop" form, for example
            // "8,None,1", using the Parity enum name; a null part yields an empty field in the
            // string.
            string formatted = SelectDataBits + COMMA + SelectParity.Parity.ToString() + COMMA + SelectStopBits;

            // A combination that the device does not list makes FirstOrDefault return null; the
            // parser then keeps its last listed value until the selections form a listed
            // combination, so only combinations taken from the parser's own entries are stored.
            EnumerationClass match = ConfigParser.DataBitsParityStopBitsItems.
                FirstOrDefault(item => item.VisibleName.Equals(formatted, StringComparison.InvariantCultureIgnoreCase));
            if (match == null)
            {
                return;
            }

            ConfigParser.DataBitsParityStopBits.Value = match.DDFValue;
        }

        /// <summary>
        /// Gets the default selection of collection.
        /// </summary>
        private void GetCollectionSelection()
        {
            string dataBits;
            string stopBits;
            ParityType parityItem;

            // If the stored value matches no entry, collectionItem is null and SplitData then
            // fails when it reads VisibleName.
            EnumerationClass collectionItem = ConfigParser.DataBitsParityStopBitsItems.FirstOrDefault(sub =>
                sub.DDFValue.Equals(ConfigParser.DataBitsParityStopBits.Value));

            // An entry that does not split into exactly three parts leaves the previous selections
            // unchanged.
            if (!SplitData(collectionItem, out dataBits, out parityItem, out stopBits))
            {
                return;
            }

            _selectDataBits = DataBitsItems.FirstOrDefault(d => d.Equals(dataBits, StringComparison.InvariantCulture));
            _selectStopBits = StopBitsItems.FirstOrDefault(d => d.Equals(stopBits, StringComparison.InvariantCulture));
            // If the parity text did not parse, parityItem is null and reading its Parity throws
            // here.
            _selectParity = ParityItems.FirstOrDefault(p => p.Parity.Equals(parityItem.Parity));
        }

        /// <summary>
        /// Initialize Data Bits, Parity and Stop Bits items.
        /// </summary>
        private void InitDataBitsParityStopBitsItems()
        {
            // Each distinct part is kept once, in the order it first appears; for example
            // "8,None,1" and "8,Even,1" give data bits {8}, parity {None, Even} and stop bits {1}.
            foreach (EnumerationClass item in ConfigParser.DataBitsParityStopBitsItems)
            {
                string dataBits;
                string stopBits;
                ParityType parityItem;
                if (SplitData(item, out dataBits, out parityItem, out stopBits))
                {
                    if (!DataBitsItems.Contains(dataBits))
                    {
                        DataBitsItems.Add(dataBits);
                    }

                    // ParityType instances are compared by their Parity value because each split
                    // creates a new object.
                    if (!ParityItems.Any(p => p.Parity.Equals(parityItem.Parity)))
                    {
                        ParityItems.Add(parityItem);
                    }

                    if (!StopBitsItems.Contains(stopBits))
                    {
                        StopBitsItems.Add(stopBits);
                    }
                }
            }
        }

        /// <summary>
        /// Splits data bits, parity and stop bits from <see cref="EnumerationClass"/>.
        /// </summary>
        /// <param name="configItem">The input <see cref="EnumerationClass"/> value.</param>
        /// <param name="databits">The output data bits value.</param>
        /// <param name="parityItem">The output parity value.</param>
        /// <param name="stopbits">The output stop bits value.</param>
        /// <returns>Returns true if split successfully, else returns false.</returns>
        private bool SplitData(EnumerationClass configItem, out string databits, out ParityType parityItem, out string stopbits)
        {
            databits = string.Empty;
            stopbits = string.Empty;
            parityItem = null;

            // The visible name must have exactly three comma-separated parts, "data,parity,stop";
            // any other count is rejected.
            string[] datas = configItem.VisibleName.Split(char.Parse(COMMA));
            if (datas.Length != FORMATTED_DATABITS_PARITY_STOPBITS_LENGTH)
            {
                return false;
            }

            databits = datas[DATA_BITS_POSITION];
            stopbits = datas[STOP_BITS_POSITION];

            Parity parity;
            // An unknown parity name still returns true but leaves parityItem null, so callers
            // must handle a null parity.
            if (Enum.TryParse(datas[PARITY_POSITION], out parity))
            {
                parityItem = new ParityType(parity);
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// Represents the enumeration of parity.
    /// </summary>
    public class ParityType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParityType"/> class.
        /// </summary>
        /// <param name="parity">The parity item.</param>
        public ParityType(Parity parity)
        {
            Parity = parity;
            // The description is read once from the enum and kept for display.
            Description = EnumHelper.GetEnumDescription(Parity);
        }

        #region Properties

        /// <summary>
        /// Gets the parity value.
        /// </summary>
        public Parity Parity { get; }

        /// <summary>
        /// Gets the parity item description.
        /// </summary>
        public string Description { get; }
        #endregion
    }
}
