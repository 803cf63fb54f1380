using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    /// <summary>
    /// Parser for FC/OPM configurations
    /// </summary>
    public class FCOPMConfigParser : BaseConfigParser
    {
        #region Constant

        /// <summary>
        /// A long value that represents the parameter id of protocol.
        /// </summary>
        private const long PARAM_ID_PROTOCOL = 2;

        /// <summary>
        /// A long value that represents the parameter id of station id.
        /// </summary>
        private const long PARAM_ID_STATION_ID = 3;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FCOPMConfigParser"/> class.
        /// </summary>
        /// <param name="devObjProvider">The device objeect provider.</param>
        /// <param name="devObjIdentifier">The device identifier.</param>
        public FCOPMConfigParser(IDeviceObjectProvider devObjProvider, string devObjIdentifier)
            : base(devObjProvider, devObjIdentifier)
        {
            // The components must be created before InitData loads values into them.
            InitProperties(devObjProvider, devObjIdentifier);
            InitData();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Work Mode value.
        /// </summary>
        public EnumerationComponent<EnumerationClass> Protocol { get; private set; }

        /// <summary>
        /// Gets the protocol type items.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EnumerationClass> ProtocolItems =>
            Protocol.GetEnumerationValues();

        /// <summary>
        /// Gets the Station ID value.
        /// </summary>
        [RangeValidate]
        public UInt32Component StationId { get; private set; }

        #endregion

        #region BaseConfigParser Implementation

        /// <inheritdoc />
        protected override void InitData()
        {
            // Protocol is read as an int and the station id as a uint, matching the component
            // types created in InitProperties.
            LoadProperty<int>(Protocol, nameof(Protocol));
            LoadProperty<uint>(StationId, nameof(StationId));
        }

        /// <inheritdoc />
        protected override void InitProperties(IDeviceObjectProvider devObjProvider, string devObjIdentifier)
        {
            // Protocol and station id are read from the device data model by their fixed parameter
            // ids, 2 and 3.
            Protocol = new EnumerationComponent<EnumerationClass>(
                new ConnectorParameterProvider(devObjProvider, devObjIdentifier, ProviderType.DataModel, PARAM_ID_PROTOCOL, null));
            StationId =
                new UInt32Component(NewConnParaProvider(devObjProvider, devObjIdentifier,
                    ProviderType.DataModel, PARAM_ID_STATION_ID));
        }

        #endregion
    }
}
