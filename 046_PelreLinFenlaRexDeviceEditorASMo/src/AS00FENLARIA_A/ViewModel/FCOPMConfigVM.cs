/*
 * Holds a protocol choice and a station id for binding, writing each change through to an
 * FCOPMConfigModel built from the connector context. Initialize copies the model's protocol list
 * into ProtocolItems. InitializeData loads the model's current selection and id back through the
 * property setters. Station id input is checked against the model's minimum and maximum, and the
 * same range text serves as both the tooltip and the validation message.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ViewModels;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel
{
    class FCOPMConfigVM : BaseConfigVM<FCOPMConfigModel, FCOPMConfigParser>
    {
        /// <summary>
        /// Initialize replaces this with a new collection rather than filling it in place.
        /// </summary>
        public ObservableCollection<string> ProtocolItems { get; set; } = new ObservableCollection<string>();
        internal FCOPMConfigVM(IConnectorContext connectorContext) : base(connectorContext)
        {
            ConfigModel = new FCOPMConfigModel(ConnectorContext);
        }
        private string _selectProtocol;
        public string SelectProtocol 
        { 
            get => _selectProtocol;
            set
            {
                // Only a changed value is stored and forwarded to the model, so repeated
                // assignments of the same value leave the model untouched.
                if (_selectProtocol != value)
                {
                    Set(ref _selectProtocol, value);
                    ConfigModel.SelectProtocol = value;
                }
            }
        }
        private uint _stationId;
        public uint StationId 
        {
            get => _stationId;
            set
            {
                if (_stationId != value)
                {
                    Set(ref _stationId, value);
                    ConfigModel.StationId = value;
                }
            }
        }
        /// <summary>
        /// Formats the VALUE_RANGE resource with the model's minimum and maximum.
        /// </summary>
        public string StationIdTooltip => string.Format(Resource.VALUE_RANGE, StationIdMinVal, StationIdMaxVal, System.Globalization.CultureInfo.InvariantCulture);
        public uint StationIdMaxVal => ConfigModel.StationIdMaxVal;
        public uint StationIdMinVal => ConfigModel.StationIdMinVal;
        /// <summary>
        /// Bound to StationId through the PropertyValidate attribute, so it is tied to that
        /// property.
        /// </summary>
        [PropertyValidate("StationId")]
        public string ValidateStationId(uint value)
        {
            return Validate(value, StationIdMinVal, StationIdMaxVal, StationIdTooltip);
        }
        public override void Initialize()
        {
            ProtocolItems = new ObservableCollection<string>(ConfigModel.ProtocolItems);
        }
        protected override void InitializeData()
        {
            // These go through the setters, which forward to the model only when a value differs
            // from the backing field.
            SelectProtocol = ConfigModel.SelectProtocol;
            StationId = ConfigModel.StationId;
        }
    }
}
