/*
 * Presents the SSI logical function of a high-speed IO configuration as a view model. The
 * constructor takes the first SSI function in the configuration as the model and builds a general
 * settings view model from it. It subscribes to project-structure transaction events only if that
 * function is enabled. Reload refreshes the model and its child view models, creating the encoder
 * axis and online monitor view models once a device object can be read. Dispose clears these
 * children and removes the event handler.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class SSIEncoderVM: ValidatableViewModelBase, IDisposable
    {
        #region Field
        protected IHighSpeedIOConfig _highSpeedIOConfig;
        private EncoderAxisVM _encoderAxisUserControlVM;
        private OnlineMonitorVM _onlineMonitorVM;
        #endregion

        #region Constructor

        public SSIEncoderVM(IHighSpeedIOConfig highSpeedIOConfig)
        {
            this._highSpeedIOConfig = highSpeedIOConfig;
            // Needs at least one SSI function, since First throws on an empty sequence; it must
            // also implement ISSIEncoderConfig, or Model is null and the Enabled check below
            // fails.
            var ssiFuncs = highSpeedIOConfig.LogicalFunctionList.Where(func => func.FunctionType == LogicalFunctionType.SSI);
            this.Model = ssiFuncs.First() as ISSIEncoderConfig;
            this.SSIEncoderGeneralVM = SsiEncoderGeneralViewModelCreator.Create(highSpeedIOConfig, Model);

            if ((Model as ILogicalFunctionBase).Enabled)
            {
                // Removing this handler in Dispose is harmless even when it was never added.
                ProjectTreeService.Instance.ProjectStructureTransactionCompleted += OnProjectStructureTransactionCompleted;
            }
        }

        #endregion

        #region Method
        internal void Reload()
        {
            ILogicalFunction logicalFunction = Model as ILogicalFunction;
            // Configuration is loaded only for an enabled function that implements
            // ILogicalFunction.
            if (logicalFunction != null && logicalFunction.Enabled)
            {
                logicalFunction.LoadConfiguration();
            }
            // Forces the free encoder axis to the SSI type before the child view models reload.
            Model.FreeEncoderAxis.EncoderType = EncoderType.SSIEncoder;
            this.SSIEncoderGeneralVM.Reload();
            //init free encoder
            if (this.EncoderAxisUserControlVM != null)
            {
                this.EncoderAxisUserControlVM.Reload();
                return;
            }
            // When no device object is found, both child view models stay null and the next Reload
            // tries again.
            var deviceObject = _highSpeedIOConfig.GetDeviceObjectToRead("SSI_FunctionEnable/Axis", true);
            if (deviceObject != null)
            {
                this.EncoderAxisUserControlVM = new EncoderAxisVM(Model.FreeEncoderAxis, null);
                this.OnlineMonitorVM = new OnlineMonitorVM(deviceObject);

            }
        }
        #endregion

        #region Properties

        public EncoderAxisVM EncoderAxisUserControlVM
        {
            get { return _encoderAxisUserControlVM; }
            set { Set(ref _encoderAxisUserControlVM, value); }
        }

        protected ISSIEncoderConfig Model { get; set; }

        public OnlineMonitorVM OnlineMonitorVM
        {
            get { return _onlineMonitorVM; }
            set { Set(ref _onlineMonitorVM, value); }
        }
        #endregion

        #region Presentation Properties

        public SSIEncoderViewModelBase SSIEncoderGeneralVM
        {
            get;
        }
        #endregion

        /// <summary>
        /// Empty hook that derived classes override to react to project-structure changes.
        /// </summary>
        virtual protected void OnProjectStructureTransactionCompleted(object sender, PSChangedEventArgs e)
        {
        }

        #region IDisposable Support
        private bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (_disposed)
                return;
            if (disposing)
            {
                this._highSpeedIOConfig = null;
                this.EncoderAxisUserControlVM = null;
                this.OnlineMonitorVM?.Dispose();
                this.OnlineMonitorVM = null;
                ProjectTreeService.Instance.ProjectStructureTransactionCompleted -= OnProjectStructureTransactionCompleted;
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
