/*
 * Builds and coordinates the view models behind the virtual-axis general settings page. The
 * constructor gets the device from the connector context and creates a general configuration and a
 * transmission-mechanism configuration over one shared object provider. It hands these to the sub
 * view models for type and limits, motion parameters and transmission mechanism, and adds an
 * online monitor for the device. Reload re-reads both configurations and passes them to the sub
 * view models.
 */
using CodingSeb.ExpressionEvaluator;
using PelreLin.FenlaRex.ControlLib.Common;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.Model;
using System;
using System.Dynamic;
using System.Windows;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using GalaSoft.MvvmLight;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia;
using Newtonsoft.Json;
using GalaSoft.MvvmLight.Command;
using System.Windows.Interop;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.ViewModel
{
    public class VirtualAxisGeneralVM : ViewModelBase, IDisposable
    {
        #region Fields
        protected IVirtualAxisGeneralConfig _axisGeneralConfig;
        protected ITransMechConfig _transMechConfig; 
        #endregion

        #region Constructor

        public VirtualAxisGeneralVM(IConnectorContext connectorContext)
        {
            IDeviceObject device = connectorContext.GetDevice(false);
            // The provider locates the device object by its project handle and object GUID within
            // the current editor frame, and both configuration objects work through it.
            IDeviceObjectProvider provider = new ConnectorEditorObjectProvider(((IObject)device).MetaObject.ProjectHandle,
                ((IObject)device).MetaObject.ObjectGuid, connectorContext.GetConnectorEditorFrame());
            _axisGeneralConfig = new VirtualAxisGeneralConfig(provider, null);
            _transMechConfig = new VirtualAxisTransMechConfig(provider, null);
            // Only the transmission-mechanism configuration is loaded here, before
            // AxisTypeLimitsVM receives it; the general configuration is first loaded in Reload.
            _transMechConfig.LoadConfiguration();
            _transMechConfig.OnTransMechChanged += OnTransMechChanged;

            AxisTypeLimitsVM = new AxisTypeLimitsVM(_axisGeneralConfig, _transMechConfig);
            MotionParaVM = new MotionParaVM(_axisGeneralConfig);
            TransMechVM = new TransMechVM(_transMechConfig);
            OnlineMonitorVM = new OnlineMonitorVM(device);
        }

        #endregion 

        #region Properties

        public AxisTypeLimitsVM AxisTypeLimitsVM { get; set; }

        public MotionParaVM MotionParaVM { get; set; }

        public TransMechVM TransMechVM { get; set; }

        public OnlineMonitorVM OnlineMonitorVM { get; set; }

        #endregion

        #region Methods

        internal void Reload(object sender, ParameterChangedEventArgs e)
        {
            // Both configurations are loaded before any sub view model is reloaded, so each sub
            // view model reads fresh values. The sender and e arguments are not used.
            _axisGeneralConfig.LoadConfiguration();
            _transMechConfig.LoadConfiguration();
            AxisTypeLimitsVM.Reload(_axisGeneralConfig, _transMechConfig);
            MotionParaVM.Reload(_axisGeneralConfig);
            TransMechVM.Reload(_transMechConfig);
        }

        public void OnTransMechChanged(object sender, EventArgs e)
        {
            // Runs the ModuloValue setter again with its current value, so AxisTypeLimitsVM can
            // react to the changed transmission mechanism while the value itself stays the same.
            AxisTypeLimitsVM.ModuloValue = AxisTypeLimitsVM.ModuloValue;
        }

        #endregion

        #region Protected
        private bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // OnlineMonitorVM is the only held object that gets disposed. The configurations
                // and the other sub view models are just released by nulling their references.
                _axisGeneralConfig = null;
                _transMechConfig = null;
                AxisTypeLimitsVM = null;
                MotionParaVM = null;
                TransMechVM = null;
                OnlineMonitorVM?.Dispose();
                OnlineMonitorVM = null;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        } 
        #endregion
    }
}
