/*
 * Adds mode settings to the general axis view model, always in user-unit homing mode. Mode values
 * are saved when device-object access is released.
 */
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel
{
    /// <summary>
    /// General page default object.
    /// </summary>
    public class AxisGeneralModeVM : AxisGeneralVM
    {
        protected IModeConfig _modeConfig;
        public AxisGeneralModeVM(IConnectorContext connectorContext) : base(connectorContext, true)
        {
            var _modeConfigCreator = new ModeConfigCreator(connectorContext, null);
            _modeConfig = _modeConfigCreator.Create();
            // ModeVM is built from the same config object stored in _modeConfig.
            ModeVM = new ModeVM(_modeConfig);
        }
        
        public ModeVM ModeVM { get; set; }

        /// <summary>
        /// Releasing access saves the mode settings. This relies on ModeVM being non-null, which
        /// the constructor sets up unless the public setter later replaces it.
        /// </summary>
        public void ReleaseDeviceObjectAccess()
        {
            ModeVM.Save();
        }
    }
}
