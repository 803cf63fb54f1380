/*
 * Mirrors the retry count and auto-reconnect settings of a ComMaster configuration as bindable,
 * validated properties. The constructor builds a ConnectorEditorObjectProvider for the connector's
 * device and wraps it in a ComMasterConfig. Reload then loads that configuration and copies its
 * values into the local fields. Edits made through the properties are written back to the
 * configuration only when they differ from its current values. Dispose releases the configuration
 * and the provider.
 */
using System;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.ModbusEditor.ComMaster
{
    class ComMasterConfigVM : ValidatableObservableObject, IDisposable
    {
        private IConnectorContext _connectorContext;
        private ConnectorEditorObjectProvider _deviceObjProvider;
        private ComMasterConfig _comMasterConfig;

        private uint? _retryCount;
        private bool _isAutoReconnectSelected;

        public ComMasterConfigVM (IConnectorContext connectorContext)
        {
            this._connectorContext = connectorContext;

            var deviceObj = this._connectorContext.GetDevice(false);
            _deviceObjProvider = new ConnectorEditorObjectProvider(deviceObj.MetaObject.ProjectHandle,
                                                                   deviceObj.MetaObject.ObjectGuid,
                                                                   connectorContext.GetConnectorEditorFrame());
            // The configuration is created here, but LoadConfiguration runs only in Reload. Until
            // the first Reload, the view model's properties stay at their defaults of null and
            // false.
            _comMasterConfig = new ComMasterConfig(_deviceObjProvider, null);
        }

        public ComMasterConfig ComMasterConfig
        {
            get { return _comMasterConfig; }
            set { Set<ComMasterConfig>(ref _comMasterConfig, value); }
        }

        public void Reload()
        {
            this.ComMasterConfig.LoadConfiguration();
            this.InitializeData();
        }

        private void InitializeData()
        {
            // Each value is assigned through its property setter. Because the value equals the
            // configuration's own, the setter updates only the local field and skips writing it
            // back.
            this.RetryCount = this.ComMasterConfig.RetryCount.Value;
            this.IsAutoReconnectSelected = this.ComMasterConfig.IsAutoReconnectSelected.Value;
        }

        #region Properties

        public uint? RetryCount
        {
            get { return _retryCount; }
            set
            {
                Set<uint?>(ref _retryCount, value);
                // An empty (null) entry is kept only in the view model, and the configuration
                // keeps its previous count.
                if (!value.HasValue || this.ComMasterConfig.RetryCount.Value.Equals(value))
                    return;

                this.ComMasterConfig.RetryCount.Value = value.Value;
            }
        }

        [PropertyValidate(nameof(RetryCount))]
        public string ValidateRetryCount(uint? newValue)
        {
            // Returns an error message for an empty or out-of-range value and an empty string when
            // the value is valid. For example, 25 exceeds RetryCountMaxVal of 20, so it yields the
            // range message formatted with 0 and 20.
            if (!newValue.HasValue)
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;

            if (newValue < RetryCountMinVal || newValue > RetryCountMaxVal)
                return string.Format(Resources.VALUE_RANGE, RetryCountMinVal, RetryCountMaxVal);

            return string.Empty;
        }

        public string RetryCountTooltip
        {
            get { return string.Format(Resources.VALUE_RANGE, RetryCountMinVal, RetryCountMaxVal); }
        }
        public uint RetryCountMaxVal
        {
            get { return 20; }
        }
        public uint RetryCountMinVal
        {
            get { return 0; }
        }


        public bool IsAutoReconnectSelected
        {
            get { return _isAutoReconnectSelected; }
            set
            {
                Set<bool>(ref _isAutoReconnectSelected, value);
                if (this.ComMasterConfig.IsAutoReconnectSelected.Value.Equals(value))
                    return;

                this.ComMasterConfig.IsAutoReconnectSelected.Value = value;
            }
        }
        #endregion //Properties

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing. After disposal, ComMasterConfig
            // returns null.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _comMasterConfig.Dispose();
                    _comMasterConfig = null;
                    _deviceObjProvider.Dispose();
                    _deviceObjProvider = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
