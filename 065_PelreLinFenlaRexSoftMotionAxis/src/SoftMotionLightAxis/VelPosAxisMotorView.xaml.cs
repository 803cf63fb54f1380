/*
 * Hosts a WPF user control whose DataContext is a VelocityAxisMotorVM for motor settings. The
 * two-argument Initialize must run first: it builds the view model and subscribes to a messenger
 * token keyed by the device's parent object guid. While the control is loaded, modification
 * messages on that token reload the view model. Combo box selection changes either switch the
 * motor type or only set it, depending on whether they are real changes from the last seen type.
 * Reload, data queries and release calls are forwarded to the view model, which Dispose releases
 * together with the messenger registration.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using RALLAVIK.AxisSdk.Utils;
using PelreLin.FenlaRex.SoftMotionAxis.Utils;
using PelreLin.FenlaRex.SoftMotionAxis.Utils.AxisControl;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.Sdk.Online;
using GalaSoft.MvvmLight.Messaging;
using MotionManager.ViewModel.SoftMotionAxisConfigurator_Moved.DataModels;
using static PelreLin.FenlaRex.SoftMotionAxis.APEnvironment;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Controls.Primitives;
using SoftMotionAxis.Constants;
using RALLAVIK.CommonUtilities.Extensions;
using FenlaRex.Core.Utilities.Extensions;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// VelPosAxisMotorView.xaml 的交互逻辑
    /// </summary>
    public partial class VelocityAxisMotorView : UserControl, IReleaseObjectDiaView
    {
        public VelocityAxisMotorView()
        {
            InitializeComponent();
        }

        VelocityAxisMotorVM _velocityAxisMotorVM;
        /// <summary>
        /// Set only while OnObjectModified reloads, so that selection changes raised by that reload
        /// go to SetMotorType rather than SwitchMotorType.
        /// </summary>
        bool _isObjectModified = false;
        bool _disposed = false;
        /// <summary>
        /// Last motor type seen by the combo box, null until the first selection, so the first
        /// selection only sets the type.
        /// </summary>
        EnumerationClass _previousMotorType = null;

        public void Initialize(IConnectorContext connectorContext)
        {
            // Only the overload taking a page guid can build the view model.
            throw new NotSupportedException();
        }

        internal void Initialize(IConnectorContext connectorContext, string pageGuid)
        {
            _velocityAxisMotorVM = new VelocityAxisMotorVM(connectorContext,pageGuid)
            {
            };
            DataContext = _velocityAxisMotorVM;
            IDeviceObject deviceObject = connectorContext.GetDevice(false);
            Guid parentGuid = ObjectHelper.GetParentGuid(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            // The token ties this view to the parent's modification channel, and Dispose
            // unregisters it.
            Messenger.Default.Register<IDeviceObject>(this, Constants.MESSENGER_OBJECT_MODIFIED + parentGuid.ToString(), OnObjectModified);
        }

        void OnObjectModified(IDeviceObject deviceObject)
        {
            _isObjectModified = true;
            // An unloaded view skips the reload, but the flag is still cleared afterwards.
            if (IsLoaded)
            {
                _velocityAxisMotorVM.Reload(null, null);
            }
            _isObjectModified = false;
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            _velocityAxisMotorVM?.Reload(sender, e);
        }

        public void ReleaseDeviceObjectAccess()
        {
            _velocityAxisMotorVM?.ReleaseDeviceObjectAccess();
        }

        public void SetOnlineStatus(bool online)
        {
            // The settings panel becomes read-only while online.
            VelocityAxisMotorSetting.IsEnabled = !online;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                Messenger.Default.Unregister<IDeviceObject>(this, OnObjectModified);
                _velocityAxisMotorVM?.Dispose();
                _velocityAxisMotorVM = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region UI event
        private void MotorSelectionValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VelocityAxisMotorVM vm = DataContext as VelocityAxisMotorVM;

            var motorType = (sender as ComboBox).SelectedItem as EnumerationClass;

            // Example: the previous type is A and the user picks B outside a reload, so
            // SwitchMotorType(B) runs. A first selection, a null item, an unchanged value or a
            // reload in progress only calls SetMotorType.
            if (!_isObjectModified && _previousMotorType != null && motorType != null && _previousMotorType.DDFValue != motorType.DDFValue)
            {
                vm.SwitchMotorType(motorType);
                _previousMotorType = motorType;
            }
            else
            {
                _previousMotorType = motorType;
                vm.SetMotorType(motorType);
            }
           
        }
        #endregion
        #region IDataProvider
        public int IsSupported(string id)
        {
            // Returns -1 when no view model exists, before Initialize or after Dispose.
            return _velocityAxisMotorVM?.IsSupported(id) ?? -1;
        }

        public object GetValue(string id, object[] parameters)
        {
            return _velocityAxisMotorVM?.GetValue(id, parameters);
        }
        #endregion
    }
}
