/*
 * Pushes online state into configuration editors. Once all system instances are available, it
 * subscribes to the online manager's login and logout events and to the device controller's module
 * status changes. Each module status event is resolved to a device and forwarded to the hardware
 * and network configuration editors. Login and logout set the online flag on each open editor view
 * that is a configuration editor. Dispose removes these handlers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using IDevice = PelreLin.FenlaRex.Devices.Interface.IDevice;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;


namespace PelreLin.FenlaRex.Core.Online
{
    [SystemInterface("PelreLin.FenlaRex.Core.OnlineMonitor")]
    [TypeGuid("{6AEE3D1E-E01C-4487-8D24-F7F6BE29C4BF}")]
    public class OnlineMonitor : IOnlineMonitor, ISystemInstanceRequiresInitialization, IDisposable
    {
        #region ISystemInstanceRequiresInitialization

        bool _isDisposed = false;

        /// <summary>
        /// Subscriptions are made here rather than in a constructor, and each one only if its
        /// system instance is available.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<PELTELOR.ElreVia.Core.Online.IOnlineManager>())
            {
                AttachToOnlineManager();
            }
            
            if(ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IDeviceController2>())
            {
                ((IDeviceController)DeviceController).ModuleStatusChanged += OnModuleStatusEventHandler;
            }
        }

        #endregion

        /// <summary>
        /// Dispose reads these same properties to unsubscribe, so an override must return the same
        /// instances that were used when subscribing, or the handlers stay attached.
        /// </summary>
        protected virtual IDiaDeviceManager DeviceMgr => APEnvironment.DeviceMgr;
        protected virtual IOnlineManager3 OnlineMgr => APEnvironment.OnlineMgr;
        protected virtual PELTELOR.ElreVia.DeviceObject.IDeviceController2 DeviceController => APEnvironment.DeviceController;

        private void AttachToOnlineManager()
        {
            OnlineMgr.AfterApplicationLogin += OnApplicationLogin;
            OnlineMgr.AfterApplicationLogout += OnApplicationLogout;
        }
        public void OnModuleStatusEventHandler(object sender, IModuleStatusEventArgs e)
        {
            IDevice device = DeviceMgr.FindDevice(e.ObjectGuid);
            if (device == null)
            {
                // When the GUID is not itself a device, it is treated as a slave connection, and
                // the device that owns that connection is used instead.
                var cnn = DeviceMgr.GetSlaveConnection(e.ObjectGuid);
                if (cnn != null) 
                    device = DeviceMgr.FindDevice(cnn.DeviceId);
            }

            if (device == null) return;
            // A controller is updated only for events carrying its own instance id. Events that
            // reach a controller through another node's GUID are dropped.
            if (device is IController && ((IDeltaObject)device).InstanceId != e.ObjectGuid) return;

            UpdateDeviceOnlineStatus(device, e.ObjectGuid);
        }

        public IOnlineApplication GetApplication(Guid onlineApplicationGuid)
        {
            return APEnvironment.OnlineMgr.GetApplication(onlineApplicationGuid);
        }

        private void UpdateDeviceOnlineStatus(IDevice device, Guid treeNodeGuid)
        {
            // The hardware editor is picked by the node's root controller. Either editor may be
            // missing, in which case that update is skipped.
            ConfigHelper.Instance.GetHWConfigEditor(ProjectStructureHelper.Instance.GetRootControllerGuid(treeNodeGuid, -1))?.UpdateDeviceOnlineStatus(device, treeNodeGuid);
            ConfigHelper.Instance.GetNWConfigEditor()?.UpdateDeviceOnlineStatus(device, treeNodeGuid);
        }

        private void OnApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (APEnvironment.Engine.Frame == null) return;
            var editorViews = APEnvironment.Engine.Frame.GetEditorViews();
            foreach (IEditorView editorView in editorViews)
            {
                (editorView as IDeltaConfigEditor)?.UpdateIsOnline(isOnline: true);
            }
        }

        private void OnApplicationLogout(object sender, OnlineEventArgs e)
        {
            // Editors are cleared only when no application is still logged in, so logging out of
            // one of two applications keeps them online.
            if (IsOnlineMode() || APEnvironment.Engine.Frame == null) return;
            var editorViews = APEnvironment.Engine.Frame.GetEditorViews();
            foreach (IEditorView editorView in editorViews)
            {
                (editorView as IDeltaConfigEditor)?.UpdateIsOnline(isOnline: false);
            }
        }

        public bool IsOnlineMode()
        {
            IOnlineApplication[] onlineInstances = OnlineMgr.GetLoggedInApplications(false);
            // A null or empty array counts as offline.
            return onlineInstances != null && onlineInstances.Length > 0;
        }
        public void Dispose()
        { 
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing because of this flag. The flag is set only when disposing
            // is true.
            if(!_isDisposed)
            {
                if(disposing)
                {
                    // These removals run even if OnAllSystemInstancesAvailable skipped a
                    // subscription.
                    OnlineMgr.AfterApplicationLogin -= OnApplicationLogin;
                    OnlineMgr.AfterApplicationLogout -= OnApplicationLogout;
                    ((IDeviceController)DeviceController).ModuleStatusChanged -= OnModuleStatusEventHandler;
                    _isDisposed = true;
                }
            }
        }
        #endregion
    }
}
