/*
 * Transmission-mechanism view model for the MX300 velocity axis. It returns empty strings for the
 * scaling-increment tooltip and valid-range text. Validation of scaling increments is left wholly
 * to the base class.
 */
using System.Windows;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Small View model for transition mechanism page. 
    /// </summary>
    public class MX300VelTransMechVm : TransMechVM
    {
        public MX300VelTransMechVm(ITransMechConfig transMech) : base(transMech)
        {
        }
        protected override string GetScalingIncsTooltip()
        {
                return string.Empty;
        }

        protected override string GetScalingIncsValidRange()
        {
            return string.Empty;
        }
        protected override bool IsValidScalingIncs(string newValue, out string info)
        {
            // Accepts or rejects exactly as the base does, with the same info text.
            return base.IsValidScalingIncs(newValue, out info);
        }
    }
}
