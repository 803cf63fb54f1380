/*
 * Gathers the COM master's connector settings, a retry count and an auto-reconnect flag, as
 * components bound to connector parameters. The constructor must create the dictionary before
 * InitData, because InitData loads each component and registers it there under a property name.
 * LoadConfiguration reloads through the inherited LoadConfigData.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ModbusEditor.ComMaster
{
    public class ComMasterConfig : BoolComponent
    {
        public ComMasterConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            // Both components read connector 2, with parameter IDs 1 and 2 respectively.
            _retryCount = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, ComMasterConstants.COM_CONNECTOR_ID, ComMasterConstants.PARAM_ID_RETRY_COUNT));
            _isAutoReconnectSelected = new BoolComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, ComMasterConstants.COM_CONNECTOR_ID, ComMasterConstants.PARAM_ID_AUTO_RECONNECT));

            InitData();
        }

        public void LoadConfiguration()
        {
            LoadConfigData();
        }

        public UInt32Component RetryCount { get => _retryCount; set => _retryCount = value; }
        private UInt32Component _retryCount;

        public BoolComponent IsAutoReconnectSelected { get => _isAutoReconnectSelected; set => _isAutoReconnectSelected = value; }
        private BoolComponent _isAutoReconnectSelected;

        private void InitData()
        {
            LoadProperty(_retryCount, "RetryCount");
            LoadProperty(_isAutoReconnectSelected, "IsAutoReconnectSelected");
        }

        /// <summary>
        /// Loads the component, then adds or replaces its dictionary entry, so a repeated name does
        /// not throw; the load result is returned but InitData ignores it.
        /// </summary>
        protected bool LoadProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            bool result = property.LoadConfigData();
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
    }
}
