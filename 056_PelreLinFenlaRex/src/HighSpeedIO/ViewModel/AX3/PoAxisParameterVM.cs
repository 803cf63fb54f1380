/*
 * View model for one position axis, built from a logical function that must also implement
 * IPoAxisConfig. The constructor loads the function's configuration and its transmission
 * configuration, then builds the general-setting, transmission and homing child view models from
 * them, and an online monitor over a device object. Reload re-reads both configurations and
 * refreshes those three children in the same order, while the monitor stays as built. Dispose
 * releases only the monitor.
 */
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class PoAxisParameterVM: ObservableObject, IDisposable
    {
        private IPoAxisConfig _poAxisConfig;

        #region Properties
        public string AxisHeader
        {
            get;
            set;
        } = "Axis";
        #endregion Properties

        #region Method
        public PoAxisParameterVM(IHighSpeedIOConfig highSpeedIOConfig, ILogicalFunction logicalFunc)
        {
            this.LogicFunction = logicalFunc;
            //Reload Config
            string deviceIdentifier = $"{logicalFunc.FunctionIdentifier}/{this.AxisHeader}";
            logicalFunc.LoadConfiguration();
            // If the logical function does not implement IPoAxisConfig, the cast yields null and
            // the next line throws.
            this._poAxisConfig = logicalFunc as IPoAxisConfig;
            _poAxisConfig.TransMechEX.LoadConfiguration();
            this.GeneralSettingVM = new AxisGeneralSettingVM(this._poAxisConfig.PoAxisGeneralConfig, this.PoAxisConfig.TransMechEX);
            this.AxisTransMechVM = new TransMechVM(this._poAxisConfig.TransMechEX);
            this.HomingSettingVM = new HomingSettingVM(this._poAxisConfig.HomingSettingConfig);
            
            var deviceObject = highSpeedIOConfig.GetDeviceObjectToRead(deviceIdentifier, true);
            this.OnlineMonitorVM = new OnlineMonitorVM(deviceObject);
            AxisTransMechVM.Reload(this._poAxisConfig.TransMechEX);
        }

        /// <summary>
        /// Configurations are loaded before the children refresh, so each child reads current
        /// values.
        /// </summary>
        internal void Reload()
        {
            this.LogicFunction.LoadConfiguration();
            this.PoAxisConfig.TransMechEX.LoadConfiguration();
            this.GeneralSettingVM.Reload();
            this.AxisTransMechVM.Reload((this.PoAxisConfig.TransMechEX));
            this.HomingSettingVM.Reload();
        }

        #endregion

        public IPoAxisConfig PoAxisConfig
        {
            get
            {
                return _poAxisConfig;
            }
        }

        #region Presentation Properties
        public AxisGeneralSettingVM GeneralSettingVM
        {
            get;
            set;
        }

        public TransMechVM AxisTransMechVM
        {
            get;
            set;
        }

        /// <summary>
        /// Get-only, so the homing child is fixed once the constructor has assigned it.
        /// </summary>
        public HomingSettingVM HomingSettingVM
        {
            get;
        }

        public OnlineMonitorVM OnlineMonitorVM
        {
            get;
            set;
        }

        public ILogicalFunction LogicFunction
        {
            get;
            private set;
        }
        #endregion
        #region IDisposable Support
        private bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (_disposed)
                return;
            if (disposing)
            {
                // The monitor is the only child released here.
                this.OnlineMonitorVM?.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            // true 只會由 Dispose() 呼叫
            Dispose(true);

            // 若是明確的 Dispose 則不需要啟用 Destructor，因為記憶體已經可以由 Dispose 回收，
            // 所以透過 GC  來取消呼叫 Finalizer 根本就是畫蛇
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
