/*
 * Sets up a general-axis view model whose config supports dynamic limits, and builds the
 * motion-parameter view model on top of that same config. Both constructors let the base
 * constructor finish and then run the shared setup, so each path ends with the same config and
 * motion-parameter view model.
 */
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel
{
    /// <summary>
    /// General page default object with dynamic limits.
    /// </summary>
    public class AxisGeneralDynamicLimitsVM : AxisGeneralVM
    {
        public AxisGeneralDynamicLimitsVM(IConnectorContext connectorContext) : base(connectorContext)
        {
            InitInstance();
        }

        public AxisGeneralDynamicLimitsVM(IConnectorContext connectorContext, bool homingUnitIsUserUnit) : base(connectorContext, homingUnitIsUserUnit)
        {
            InitInstance();
        }

        private void InitInstance()
        {
            // Assigned after the base constructor has run, so this dynamic-limits config is what
            // the field holds afterwards.
            _axisGeneralConfig = new AxisGeneralSettingDynamicLimitsConfig(_deviceObjProvider, null);
            // The as cast yields null when the config does not implement
            // IMotionParaDynamicLimitsConfig, and that null would reach MotionParaDynamicLimitsVM.
            MotionParaVM = new MotionParaDynamicLimitsVM(_axisGeneralConfig as IMotionParaDynamicLimitsConfig);
        }
    }
}
