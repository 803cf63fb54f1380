/*
 * Shows the general settings of a soft-motion light axis in a WPF user control. Initialize creates
 * an SMLAxisGeneralVM for the connector and makes it the DataContext. It also subscribes to a
 * messenger token built from the modified-object constant plus the parent object's GUID, and each
 * matching message reloads the view model while the control is loaded. Reload and
 * ReleaseDeviceObjectAccess forward to the view model and do nothing before Initialize has run.
 * SetOnlineStatus locks four config sections while online, and Dispose unregisters the handler and
 * disposes the view model once.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// SMLAxisGeneralSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SMLAxisGeneralSettingView : UserControl, IReleaseObjectDiaView
    {
        /// <summary>
        /// Stays null until Initialize runs; the null-conditional calls in Reload and
        /// ReleaseDeviceObjectAccess depend on this.
        /// </summary>
        internal SMLAxisGeneralVM AxisGeneralVM;

        private bool _disposed = false;

        public SMLAxisGeneralSettingView()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            if (connectorContext == null)
            {
                throw new ArgumentNullException("connectorContext");
            }

            // The two-argument constructor is used, which may swap in the homing-user-unit
            // transmission view model.
            AxisGeneralVM = new SMLAxisGeneralVM(connectorContext, true);
            this.DataContext = AxisGeneralVM;

            // The token is keyed on the GUID of the device object's parent, not the device itself,
            // so only modifications announced for that parent reach OnObjectModified.
            Guid deviceObjGuid = APEnvironment.ObjectHelper.GetParentGuid(connectorContext.GetDevice(false).MetaObject.ProjectHandle, connectorContext.GetDevice(false).MetaObject.ObjectGuid);
            Messenger.Default.Register<IDeviceObject>(this, Constants.MESSENGER_OBJECT_MODIFIED + deviceObjGuid.ToString(), OnObjectModified);
        }

        private void OnObjectModified(IDeviceObject deviceObject)
        {
            // A message that arrives while the control is not loaded is dropped, not deferred.
            if (IsLoaded)
            {
                AxisGeneralVM.Reload(null, null);
            }
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            AxisGeneralVM?.Reload(sender, e);
        }

        /// <summary>
        /// 释放对框架设备对象读写权限
        /// </summary>
        public void ReleaseDeviceObjectAccess()
        {
            AxisGeneralVM?.ReleaseDeviceObjectAccess();
        }

        /// <summary>
        /// 设置界面显示状态
        /// </summary>
        /// <param name="online"></param>
        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer is enabled in both states; only the four sections below it change.
            AxisGeneralScrollViewer.IsEnabled = true;

            if (online)
            {
                AxisTypeAndLimitsConfig.IsEnabled = false;
                SMLMotionParameterConfig.IsEnabled = false;
                TransMechConfig.IsEnabled = false;
                InvertDirecConfig.IsEnabled = false;
            }
            else
            {
                AxisTypeAndLimitsConfig.IsEnabled = true;
                SMLMotionParameterConfig.IsEnabled = true;
                TransMechConfig.IsEnabled = true;
                InvertDirecConfig.IsEnabled = true;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Removes the subscription made in Initialize; the view model is taken from
                // DataContext, so it is skipped if DataContext holds another type.
                Messenger.Default.Unregister<IDeviceObject>(this, OnObjectModified);
                (DataContext as SMLAxisGeneralVM)?.Dispose();
            }

            // Set on either path, so any later call returns at once.
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
