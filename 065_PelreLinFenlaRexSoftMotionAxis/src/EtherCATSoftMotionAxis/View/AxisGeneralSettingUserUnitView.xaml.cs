/*
 * Hosts the axis general settings in user units as a WPF control. Initialize creates an
 * AxisGeneralVM as the DataContext and registers for object-modified messages whose token carries
 * the GUID of the device's parent object, so a change to that parent reloads the view model while
 * the control is loaded. SetOnlineStatus locks the configuration groups while online, and Dispose
 * passes disposal to the view model. Reload and Dispose go through DataContext, so before
 * Initialize they do nothing.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    /// <summary>
    /// Interaction logic for AxisGeneralSettingUserUnitView.xaml
    /// </summary>
    public partial class AxisGeneralSettingUserUnitView : System.Windows.Controls.UserControl,
        IDiaView, IDisposable
    {
        private bool _disposed;

        public AxisGeneralSettingUserUnitView()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            DataContext = new AxisGeneralVM(connectorContext, true);
            // The device is used only to look up its parent object GUID, which is appended to the
            // message constant to build the token.
            var deviceObject = connectorContext.GetDevice(false);
            var parentGuid = APEnvironment.ObjectHelper.GetParentGuid(((IObject)deviceObject).MetaObject.ProjectHandle, ((IObject)deviceObject).MetaObject.ObjectGuid);
            // This control is the recipient, so OnObjectModified runs for every message sent with
            // exactly this token.
            Messenger.Default.Register<IDeviceObject>(this, Constants.MESSENGER_OBJECT_MODIFIED + parentGuid, OnObjectModified);
        }

        private void OnObjectModified(IDeviceObject deviceObject)
        {
            // Messages that arrive while the control is not loaded are dropped. The modified
            // device passed in is ignored, and the view model reloads with null sender and
            // arguments.
            if (IsLoaded)
            {
                (DataContext as AxisGeneralVM).Reload(null, null);
            }            
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            (DataContext as AxisGeneralVM)?.Reload(sender, e);
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled in both states, so the content can still scroll
            // online. Only the five inner groups follow the online flag.
            AxisGeneralScrollViewer.IsEnabled = true;
            if (online)
            {
                this.AxisTypeAndLimitsConfig.IsEnabled = false;
                this.MotionParaConfig.IsEnabled = false;
                this.PositionLagConfig.IsEnabled = false;
                this.TransMechConfig.IsEnabled = false;
                this.InvertDirecConfig.IsEnabled = false;
            }
            else
            {
                this.AxisTypeAndLimitsConfig.IsEnabled = true;
                this.MotionParaConfig.IsEnabled = true;
                this.PositionLagConfig.IsEnabled = true;
                this.TransMechConfig.IsEnabled = true;
                this.InvertDirecConfig.IsEnabled = true;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Later calls return early here, so this control disposes the view model at most once.
            if (_disposed)
            {
                return;
            }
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
