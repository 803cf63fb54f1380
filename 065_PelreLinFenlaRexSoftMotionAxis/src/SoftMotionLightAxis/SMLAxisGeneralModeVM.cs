/*
 * Extends the SML axis general view model with an operating-mode section. The constructor builds a
 * mode config from the connector context and wraps it in a ModeVM. Reload and
 * ReleaseDeviceObjectAccess first run the base behaviour, then reload or save the mode settings.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Small View Model for AxisGeneralModeView.xaml
    /// </summary>
    public class SMLAxisGeneralModeVM : SMLAxisGeneralVM
    {
        protected IModeConfig _modeConfig;
        public SMLAxisGeneralModeVM(IConnectorContext connectorContext) : base(connectorContext, true)
        {
            ModeConfigCreator modeFactory = new ModeConfigCreator(connectorContext, null);
            // ModeVM wraps this same config instance, so both work on one shared set of mode
            // settings.
            _modeConfig = modeFactory.Create();
            ModeVM = new ModeVM(_modeConfig);
        }

        public ModeVM ModeVM { get; set;}
        internal override void Reload(object sender, ParameterChangedEventArgs e)
        {
            // Base state is refreshed before the mode section reloads.
            base.Reload(sender, e);
            ModeVM.Reload();
        }
        public override void ReleaseDeviceObjectAccess()
        {
            base.ReleaseDeviceObjectAccess();
            // Mode settings are saved only after the base has released device object access.
            ModeVM.Save();
        }
    }
}
