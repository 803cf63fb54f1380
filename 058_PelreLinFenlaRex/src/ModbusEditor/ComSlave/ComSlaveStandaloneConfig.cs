using PelreLin.FenlaRex.ModbusEditor.Common.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComSlave
{
    /// <summary>
    /// Slave standalone configuration that adds the COM identifier parameter to what the base class
    /// handles.
    /// </summary>
    public class ComSlaveStandaloneConfig : SlaveStandaloneConfig
    {
        private UInt16Component _comId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComSlaveStandaloneConfig"/> class.
        /// </summary>
        /// <param name="devObjProvider">The device object provider.</param>
        /// <param name="devObjIdentifier">The device object identifier.</param>
        public ComSlaveStandaloneConfig(IDeviceObjectProvider2 devObjProvider, string devObjIdentifier)
            : base(devObjProvider, devObjIdentifier)
        {
        }

        /// <summary>
        /// Initializes the specified connector identifier.
        /// </summary>
        /// <param name="connectorId">The connector identifier.</param>
        /// <param name="paramId">The parameter identifier.</param>
        public override void Initialize(int connectorId, long paramId)
        {
            // _comId is created before base.Initialize runs. InitData passes _comId to
            // LoadProperty, so Initialize must come before InitData, or null is passed.
            _comId = new UInt16Component(new ConnectorParameterProvider(this.DevObjProvider, this.DevObjIdentifier, connectorId, ComSlaveConstants.PARAM_ID_COM_ID), false);
            base.Initialize(connectorId, paramId);
        }

        /// <summary>
        /// Gets the COM identifier.
        /// </summary>
        /// <value>The COM identifier.</value>
        public UInt16Component ComId
        {
            get { return _comId; }
        }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        public override void InitData()
        {
            // The string matches the ComId property name. ComId is loaded before the base class
            // loads its own properties.
            LoadProperty(_comId, "ComId");
            base.InitData();
        }
    }
}
