/*
 * Transmission-mechanism view model for a velocity/position axis whose scaling-increment hints and
 * validation depend on the encoder type. For a HEIDENHAIN encoder, the tooltip and range text are
 * empty and only 131072 is accepted. For other encoders, the range text shows 1 to 262140, and
 * values are checked against that range. Every check first requires the base validation to pass.
 */
using PelreLin.FenlaRex.SoftMotionAxis.SoftDrive.Model;
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineAccess;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.Sdk.Core;
using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Small View model for transition mechanism page. 
    /// Adds validation for HW encoder configuration.
    /// </summary>
    internal class VelPosTransMechVm : TransMechVM
    {
        /// <summary>
        /// Upper bound for scaling increments on non-HEIDENHAIN encoders, used in both the range
        /// text and validation.
        /// </summary>
        private const uint MAX_VALUE_COMMAND_PPR = 262140;
        private const uint MIN_VALUE_COMMAND_PPR = 1;

        private VelPosAxisTransMechConfig _tranConfig;

        public VelPosTransMechVm(ITransMechConfig transMech) : base(transMech)
        {
            // Expects the supplied config to be a VelPosAxisTransMechConfig; otherwise this field
            // is null.
            _tranConfig = TransMechBasic as VelPosAxisTransMechConfig;
        }
        protected override string GetScalingIncsTooltip()
        {
            if (_tranConfig.EncoderTypeSelection == (uint)VelPosTransMechConfig.VelPosEncoderType.HEIDENHAIN)
            {
                return string.Empty;
            }
            return base.GetScalingIncsTooltip();
        }

        protected override string GetScalingIncsValidRange()
        {
            if (_tranConfig.EncoderTypeSelection == (uint)VelPosTransMechConfig.VelPosEncoderType.HEIDENHAIN)
            {
                return string.Empty;
            }

            return string.Format(Resources.PPR_VALID_RANGE, MIN_VALUE_COMMAND_PPR, MAX_VALUE_COMMAND_PPR);
        }
        protected override bool IsValidScalingIncs(string newValue, out string info)
        {
            if (base.IsValidScalingIncs(newValue, out info))
            {
                // Re-read so the encoder type checked is the one on the current config object.
                _tranConfig = TransMechBasic as VelPosAxisTransMechConfig;
                uint value;

                if (_tranConfig.EncoderTypeSelection == (uint)VelPosTransMechConfig.VelPosEncoderType.HEIDENHAIN)
                {
                    // With a HEIDENHAIN encoder any parsed value other than 131072 is rejected,
                    // for example 65536 fails while 131072 passes; text that does not parse leaves
                    // the base verdict standing.
                    if (uint.TryParse(newValue, out value) && value != 131072u)
                    {
                        info = Resources.VELOCTIY_AXIS_COMMAND_PPR_NOT_VALID_IN_TAMAGAWA;
                        return false;
                    }
                }
                else if (!uint.TryParse(newValue, out value) || value > MAX_VALUE_COMMAND_PPR || newValue.Equals("0"))
                {
                    info = String.Format(ControlLib.Resources.VALUE_SCOPE, MIN_VALUE_COMMAND_PPR, MAX_VALUE_COMMAND_PPR);
                    return false;
                }
                return true;
            }
            // A base rejection is returned as is, keeping the info text the base produced.
            return false;
        }
    }
}
