/*
 * Hosts the axis general settings view, binds it to a view model built from the connector context,
 * and refreshes it when the device changes. Initialize must run first: it creates the view model,
 * sets it as DataContext, and subscribes to modification messages keyed by the parent object's
 * GUID. Reload and release calls pass straight to the view model. SetOnlineStatus locks the
 * editing sections while the device is online.
 */
using System;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight.Messaging;
using PelreLin.FenlaRex.Sdk.Common;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Interaction logic for SMLAX5PUAxisGeneralSettingView.xaml
    /// </summary>
    public partial class SMLAX5PUAxisGeneralSettingView : UserControl, IReleaseObjectDiaView, IDiaView, IDisposable
    {
        internal SMLAxisGeneralModeVM _axisGeneralVM;

        /// <summary>
        /// Constructor of the view.
        /// </summary>
        public SMLAX5PUAxisGeneralSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the view.
        /// </summary>
        /// <param name="connectorContext"></param>
        public void Initialize(IConnectorContext connectorContext)
        {
            // A null context is rejected before anything is built, so no view model or message
            // registration exists after this failure.
            if (connectorContext == null){throw new ArgumentNullException(nameof(connectorContext));}
            _axisGeneralVM = new SMLAxisGeneralModeVM(connectorContext);
            DataContext = _axisGeneralVM;

            var deviceObject = connectorContext.GetDevice(false);
            var parentGuid = APEnvironment.ObjectHelper.GetParentGuid(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            // The token joins the modified-object constant with the parent GUID, so only
            // notifications for this axis's parent reach OnObjectModified.
            Messenger.Default.Register<IDeviceObject>(this, Constants.MESSENGER_OBJECT_MODIFIED + parentGuid, OnObjectModified);
        }

        private void OnObjectModified(IDeviceObject deviceObject)
        {
            // Notifications that arrive while the control is not loaded are dropped without
            // reloading.
            if (IsLoaded == false)
            {
                return;
            }

            _axisGeneralVM.Reload(null, null);
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            // The null-conditional calls turn Reload and release into no-ops if Initialize has not
            // run.
            _axisGeneralVM?.Reload(sender, e);
        }

        /// <summary>
        /// Release the DeviceObject access.
        /// </summary>
        public void ReleaseDeviceObjectAccess()
        {
            _axisGeneralVM?.ReleaseDeviceObjectAccess();
        }

        private bool _disposed = false;
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing.
            if (_disposed)
                return;
            if (disposing)
            {
                Messenger.Default.Unregister<IDeviceObject>(this, OnObjectModified);
                (DataContext as SMLAxisGeneralVM)?.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Implementation of IAxisGeneralSettingPage

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled so the content can still be scrolled while the
            // editing sections below are disabled online.
            AxisGeneralScrollViewer.IsEnabled = true;
            AxisTypeAndLimitsConfig.IsEnabled = !online;
            SMLMotionParameterConfig.IsEnabled = !online;
            TransMechConfig.IsEnabled = !online;
            ModeSettingsControl.IsEnabled = !online;
        }

        #endregion
    }
}
