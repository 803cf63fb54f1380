/*
 * Code-behind for a WPF settings view that shows an SMLAxisGeneralVM and keeps it in step with
 * saves of the owning object tree. Initialize must run first. It builds the view model from the
 * connector context, makes it the DataContext and subscribes to a messenger token made from the
 * object-modified constant and the parent object's GUID. Reload and ReleaseDeviceObjectAccess pass
 * through to the view model and do nothing before Initialize. Dispose unsubscribes and disposes
 * the view model once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LogicalDevicesCooperation;
using APCMAXISBASEACCESSLib;
using APCMAXISDYNAMICKINETACCESSLib;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using RALLAVIK.APCore.MessageHelper;
using GalaSoft.MvvmLight.Messaging;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    public partial class SMLR1EC5621GeneralSettingView : UserControl, IReleaseObjectDiaView
    {
        internal SMLAxisGeneralVM _axisGeneralVM;
        private bool _disposed;

        public SMLR1EC5621GeneralSettingView()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            if (connectorContext == null)
            {
                throw new ArgumentNullException("connectorContext");
            }
            _axisGeneralVM = new SMLAxisGeneralVM(connectorContext);
            DataContext = _axisGeneralVM;

            //監聽物件存檔
            var device = connectorContext.GetDevice(false);
            var rootGuid = APEnvironment.ObjectHelper.GetParentGuid(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
            // The token holds the parent GUID, so this view only hears save notices for its own
            // object tree.
            Messenger.Default.Register<IDeviceObject>(this, Constants.MESSENGER_OBJECT_MODIFIED + rootGuid.ToString(), OnObjectModified);
        }

        private void OnObjectModified(IDeviceObject deviceObject)
        {
            // Reloads only while the view is in the visual tree, so a hidden view skips the
            // refresh.
            if (IsLoaded)
            {
                _axisGeneralVM.Reload(null, null);
            }
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            _axisGeneralVM?.Reload(sender, e);
        }

        public void ReleaseDeviceObjectAccess()
        {
            _axisGeneralVM?.ReleaseDeviceObjectAccess();
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled in both states, so the view can still be scrolled
            // online. Only the four configuration groups below are locked while online.
            AxisGeneralScrollViewer.IsEnabled = true;
            if (online)
            {
                AxisTypeAndLimitsConfig.IsEnabled = false;
                SMLMotionParameterConfig.IsEnabled = false;
                TransMechConfig.IsEnabled=false;
                InvertDirecConfig.IsEnabled=false;
            }
            else
            {
                AxisTypeAndLimitsConfig.IsEnabled = true;
                SMLMotionParameterConfig.IsEnabled = true;
                TransMechConfig.IsEnabled=true;
                InvertDirecConfig.IsEnabled=true;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose returns here, so the handler is not unregistered twice and the view
            // model is not disposed twice.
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
    }
}
