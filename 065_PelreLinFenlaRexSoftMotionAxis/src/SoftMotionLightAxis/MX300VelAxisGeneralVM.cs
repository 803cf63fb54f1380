/*
 * Velocity-axis general view model for MX300. Its constructor swaps the base's transmission config
 * for an MX300-specific one, loads it, and rewires the change handler. Reload refreshes both
 * configs and then the child view models built from them. Reload does nothing when no project is
 * open. It hides the virtual-mode option and always marks software limits disabled.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.Sdk.Core;
using System.Windows;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using System.Collections.Generic;
using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Small View Model for AxisGeneralMXView.xaml
    /// </summary>
    public class MX300VelAxisGeneralVM : VelocityAxisGeneralVM
    {
        public MX300VelAxisGeneralVM(IConnectorContext connectorContext, string pageGuid) : base(connectorContext, pageGuid)
        {
            // Detaches the handler from the config being replaced, so the discarded config keeps
            // no reference to this view model.
            _transMechConfig.OnTransMechChanged -= OnTransMechChanged;
            _transMechConfig = new MX300VelTransMechConfig(_deviceObjProvider, null);
            _transMechConfig.LoadConfiguration();
            _transMechConfig.OnTransMechChanged += OnTransMechChanged;
            // The transmission view model is rebuilt around the new config, so it is not left
            // bound to the old one.
            TransMechVM = new MX300VelTransMechVm(_transMechConfig);

        }

        internal override void Reload(List<IDataProvider> dataProviders = null)
        {
            // Without an open primary project, nothing is reloaded.
            if (!(APEnvironment.Engine.Projects.PrimaryProject is IProject))
            {
                return;                   
            }
     
            // Both configs are loaded first, so the view models reloaded after them read fresh
            // values.
            _axisGeneralConfig.LoadConfiguration();
            _transMechConfig.LoadConfiguration();
            MotionParameterVM.Reload();
            AxisTypeLimitsVM.Reload(_axisGeneralConfig, _transMechConfig);
            AxisTypeLimitsVM.VirtualModeVisibility = Visibility.Collapsed;
            TransMechVM.Reload(_transMechConfig);
            UpdateSoftwareLimitsStatus(AxisTypeLimitsVM);
         
        }

        internal override void UpdateSoftwareLimitsStatus(AxisTypeLimitsVM axisTypeLimitsVM)
        {
            // Software limits are disabled for this axis whatever the loaded configuration says.
            axisTypeLimitsVM.SoftwareLimitsDisabled = true;
        }
    }
            
}
