/*
 * Hosts the velocity-axis general settings page: Initialize picks the MX300 view model or the base
 * one for the device, makes it the data context and listens for changes to the parent object,
 * which rebuild the transmission configuration and reload the view model. Reload,
 * ReleaseDeviceObjectAccess and Dispose forward to that view model, and SetOnlineStatus locks the
 * editing panels while online.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    using ControlLib;
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    
    
    public partial class VelocityAxisGeneralView : System.Windows.Controls.UserControl, System.IDisposable, System.Windows.Markup.IComponentConnector
    {
        private VelocityAxisGeneralVM _velocityAxisGeneralVM;

        private bool _disposed = false;

        public VelocityAxisGeneralView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Must run before Reload or ReleaseDeviceObjectAccess can act, since both skip the view
        /// model while it is null. The token is the object-modified constant plus the parent's
        /// guid, so changes to the parent device reach this page.
        /// </summary>
        public void Initialize(PelreLin.FenlaRex.Sdk.ConfigurableComponent.IConnectorContext connectorContext, string pageGuid)
        {
            if (connectorContext == null)
            {
                throw new ArgumentNullException("connectorContext");
            }

            var deviceObjext = connectorContext.GetDevice(false);
            if (DeviceMatcher.Instance.IsMX300Axis(deviceObjext.DeviceIdentification))
            {
                _velocityAxisGeneralVM = new MX300VelAxisGeneralVM(connectorContext, pageGuid);
            } else {
                _velocityAxisGeneralVM = new VelocityAxisGeneralVM(connectorContext, pageGuid);
            }

            DataContext = _velocityAxisGeneralVM;
            var parentGuid = APEnvironment.ObjectHelper.GetParentGuid(deviceObjext.MetaObject.ProjectHandle, deviceObjext.MetaObject.ObjectGuid);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(this, $"{SoftMotionAxis.Constants.MESSENGER_OBJECT_MODIFIED}{parentGuid}", OnObjectModified);
        }

        /// <summary>
        /// Ignored while the control is not loaded. The transmission configuration is cleared,
        /// replaced by one matching the parent device type, and Reload(null) rebinds the child view
        /// models to it without reading scaling increments from data providers.
        /// </summary>
        private void OnObjectModified(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject)
        {
            if (IsLoaded)
            {
                _velocityAxisGeneralVM.TransMechConfig = null;

                if (EditorConfigData.ConfigData.IsMatchedDevice(deviceObject, SoftMotionAxis.Constants.DML_MX300_VEL_MODULE))
                {
                    _velocityAxisGeneralVM.TransMechConfig = new MX300VelTransMechConfig(_velocityAxisGeneralVM.DeviceObjProvider, null);
                }
                else {

                _velocityAxisGeneralVM.TransMechConfig = new SoftDrive.Model.VelPosAxisTransMechConfig(_velocityAxisGeneralVM.DeviceObjProvider, null);
                }
                _velocityAxisGeneralVM.Reload(null);
            }
        }

        internal void Reload(System.Collections.Generic.List<IDataProvider> dataProvider = null)
        {
            _velocityAxisGeneralVM?.Reload(dataProvider);  
        }

        public void ReleaseDeviceObjectAccess()
        {
            _velocityAxisGeneralVM?.ReleaseDeviceObjectAccess();
        }

        /// <summary>
        /// Online, the four configuration panels are disabled; offline they are enabled again.
        /// </summary>
        public void SetOnlineStatus(bool online)
        {
            AxisTypeAndLimitsConfig.IsEnabled = !online;
            MotionParaConfig.IsEnabled = !online;
            VelocityTransMechUserControl.IsEnabled = !online;
            InvertDirecConfig.IsEnabled = !online;
        }

        /// <summary>
        /// Disposes the view model through DataContext, which covers both view model types while
        /// DataContext still holds it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {

                (DataContext as VelocityAxisGeneralVM)?.Dispose();

            }

            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
