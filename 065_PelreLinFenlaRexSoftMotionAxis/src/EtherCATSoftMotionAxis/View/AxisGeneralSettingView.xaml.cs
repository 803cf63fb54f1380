/*
 * WPF view for an axis's general settings that binds to an AxisGeneralVM built from the connector
 * context. Initialize creates that view model and subscribes to a messenger channel keyed by the
 * device's parent object. A change to that object then makes the view model reload, but only while
 * the view is loaded. Reload and Dispose pass through to the view model, and SetOnlineStatus locks
 * or unlocks the editable sections.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Windows;
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.SoftMotion;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    public partial class AxisGeneralSettingView : UserControl, IDiaView, IDisposable
    {
        private bool _disposed;

        public AxisGeneralSettingView()
        {
            InitializeComponent();
        }
        public void Initialize(IConnectorContext connectorContext)
        {
            DataContext = new AxisGeneralVM(connectorContext);

            IDeviceObject deviceObject = connectorContext.GetDevice(false);
            // The token joins a fixed prefix with the parent object's GUID, so only messages sent
            // for that parent reach OnObjectModified.
            Guid modifyObjectGuid = APEnvironment.ObjectHelper.GetParentGuid(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<IDeviceObject>(this, Constants.MESSENGER_OBJECT_MODIFIED + modifyObjectGuid.ToString(), OnObjectModified);
        }

        private void OnObjectModified(IDeviceObject deviceObject)
        {
            // The message's device object is ignored, and the reload is skipped when the view is
            // not loaded in the visual tree.
            if (IsLoaded)
                (DataContext as AxisGeneralVM).Reload(null, null);
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            (DataContext as AxisGeneralVM)?.Reload(sender, e);                                                           
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer is enabled in both modes. Only the five configuration sections
            // below follow the flag: they are disabled when online and enabled when offline.
            AxisGeneralScrollViewer.IsEnabled = true;
            if (online)
            {
                AxisTypeAndLimitsConfig.IsEnabled = false;
                MotionParaConfig.IsEnabled = false;
                PositionLagConfig.IsEnabled = false;
                TransMechConfig.IsEnabled = false;
                InvertDirecConfig.IsEnabled = false;
            }
            else
            {
                AxisTypeAndLimitsConfig.IsEnabled = true;
                MotionParaConfig.IsEnabled = true;
                PositionLagConfig.IsEnabled = true;
                TransMechConfig.IsEnabled = true;
                InvertDirecConfig.IsEnabled = true;
            }
        }

        /// <summary>
        /// The flag makes repeated calls dispose the view model only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                (DataContext as AxisGeneralVM)?.Dispose();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
