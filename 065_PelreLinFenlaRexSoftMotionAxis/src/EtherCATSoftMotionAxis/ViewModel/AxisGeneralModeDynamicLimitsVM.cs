/*
 * Extends the dynamic-limits general view model with a mode view model, which wraps a mode config
 * made by ModeConfigCreator.
 */
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel
{
    /// <summary>
    /// General page default object with dynamic limits.
    /// </summary>
    public class AxisGeneralModeDynamicLimitsVM : AxisGeneralDynamicLimitsVM
    {
        protected IModeConfig _modeConfig;
        /// <summary>
        /// Always passes true for the base's homingUnitIsUserUnit flag, so this class has no
        /// non-user-unit variant.
        /// </summary>
        public AxisGeneralModeDynamicLimitsVM(IConnectorContext connectorContext) : base(connectorContext, true)
        {
            var _modeConfigCreator = new ModeConfigCreator(connectorContext, null);
            // The created config is kept in the field and also handed to ModeVM, so both refer to
            // the same object.
            _modeConfig = _modeConfigCreator.Create();

            ModeVM = new ModeVM(_modeConfig);
        }
        
        public ModeVM ModeVM { get; set; }
    }
}
