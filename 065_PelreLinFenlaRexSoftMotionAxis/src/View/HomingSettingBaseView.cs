/*
 * Shared base for the homing setting views. Initialize subscribes to messenger tokens built from
 * the device's object guid, where SDO sync start and end switch the wait cursor. It also
 * subscribes to a token built from the parent object's guid, where an object-modified message
 * reloads the view model. It then builds the view model from the config and context and sets it as
 * DataContext. Reload and OnObjectModified forward to the view model, ReleaseDeviceObjectAccess
 * pushes the config to the drive SDOs, and Dispose removes the subscriptions and disposes the view
 * model.
 */
using System;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.SoftMotionAxis.APEnvironment;
using PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;

namespace PelreLin.FenlaRex.SoftMotionAxis.View
{
    internal class HomingSettingBaseView<THomingMode, THomingSettingConfig, THomingSettingVM> : UserControl, IReleaseObjectDiaView
           where THomingSettingConfig : IHomingSettingBaseConfig<THomingMode>
           where THomingSettingVM : HomingSettingBaseVM<THomingMode>
    {
        protected THomingSettingConfig _axisHomingConfig;
        protected THomingSettingVM _homingSettingVM;
        private bool _disposed = false;

        internal virtual void Initialize(IConnectorContext connectorContext, THomingSettingConfig axisHomingConfig)
        {
            // register sdo syncing interaction
            var device = connectorContext.GetDevice(false);
            // Appending the device guid to the token keeps the subscriptions of different devices
            // apart.
            Messenger.Default.Register<string>(this, Constants.MESSENGER_SYNCING_WITH_SDOS + device.MetaObject.ObjectGuid.ToString(), OnSyncingSDOs);
            Messenger.Default.Register<string>(this, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + device.MetaObject.ObjectGuid.ToString(), OnSyncingSDOsDone);
            var parentGuid = ObjectHelper.GetParentGuid(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
            Messenger.Default.Register<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(this, Constants.MESSENGER_OBJECT_MODIFIED + parentGuid.ToString(), OnObjectModified);

            _axisHomingConfig = axisHomingConfig;
            // Activator looks for a constructor taking (config, context) at run time. Every view
            // model type used here therefore needs such a public constructor, or this call throws.
            DataContext = Activator.CreateInstance(typeof(THomingSettingVM), _axisHomingConfig, connectorContext) as THomingSettingVM;
            _homingSettingVM = DataContext as THomingSettingVM;
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            // Only the overload that takes a config can be used; this one always throws.
            throw new NotSupportedException();
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            if (_homingSettingVM != null)
                _homingSettingVM.Reload();
        }

        public virtual void SetOnlineStatus(bool online)
        {
        }

        public void ReleaseDeviceObjectAccess()
        {
            // Before Initialize has set a config, this does nothing.
            _axisHomingConfig?.UpdateDriveSDOs();
        }

        private void OnSyncingSDOsDone(string strArgs)
        {
            Mouse.OverrideCursor = null;
        }

        private void OnSyncingSDOs(string strArgs)
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }
        protected void OnObjectModified(IDeviceObject deviceObject)
        {
            _homingSettingVM = DataContext as THomingSettingVM;
            if (_homingSettingVM != null)
                _homingSettingVM.Reload();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops.
            if (_disposed)
                return;

            if (disposing)
            {
                Messenger.Default.Unregister<String>(this, OnSyncingSDOs);
                Messenger.Default.Unregister<String>(this, OnSyncingSDOsDone);
                Messenger.Default.Unregister<IDeviceObject>(this, OnObjectModified);
                _homingSettingVM?.Dispose();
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
