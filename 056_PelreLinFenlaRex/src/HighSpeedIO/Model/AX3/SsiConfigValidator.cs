/*
 * Validates SSI encoder devices after compile, but only when they match the series constant and
 * sit directly under the built-in IO node. Three checks run: clock frequency, clock pause time,
 * and the combined single-turn and multi-turn bit count. Each check reads a connector value
 * through DataElementHelper and adds an error message against the built-in IO node when it fails.
 * The overall result is false if any check fails.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    [TypeGuid("{D1BC289D-76C4-44F9-9913-2D42DAED9022}")]
    internal class SsiConfigValidator : DeviceValidator
    {
        #region Constants
        /// <summary>
        /// Series string passed to the base GetMatch overload; devices outside it are not
        /// validated.
        /// </summary>
        public const string AX_332_SERIES = "AX-332";
        public const int SSI_ENCODER_CONFIG_CONN_ID = 0;
        public const long SSI_ENCODER_CFG_PARAM_CLK_FREQ = (long)0xA;
        public const long SSI_ENCODER_CFG_PARAM_MUL_TURNS = (long)0xB;
        public const long SSI_ENCODER_CFG_PARAM_SIN_TURNS = (long)0xC;
        public const long SSI_ENCODER_CFG_PARAM_CLK_PAUSE = (long)0xE;
        /// <summary>
        /// Upper limit for the single-turn and multi-turn bits together.
        /// </summary>
        public const int MAX_BITS_OF_TURNS = 32;
        #endregion
        #region Methods
        /// <summary>
        /// Matches any device identification that Utilities recognises as an SSI encoder;
        /// everything else is Unknown.
        /// </summary>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            return Utilities.IsSsiEncoder(id) ? MatchCode.Device : MatchCode.Unknown;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Devices outside the series pass validation without any checks.
            if(GetMatch(deviceObj, AX_332_SERIES) == MatchCode.Unknown)
            {
                return true;
            }

            var deviceNode = GetHsioNode(deviceObj);
            // An encoder that is not under the built-in IO node also passes without checks.
            if (deviceNode == null) return true;

            // The non-short-circuit & runs all three checks, so every failing setting adds its own
            // message in one pass.
            return ValidateClockFrequency(deviceNode.ObjectGuid, deviceObj, result)
                  & ValidateClockPauseTime(deviceNode.ObjectGuid, deviceObj, result)
                  & ValidateTurnsBits(deviceNode.ObjectGuid, deviceObj, result);
        }

        protected override IPSNode GetHsioNode(IDeviceObject deviceObj)
        {
            if (deviceObj == null) return null;

            // Finds the device in its own project's tree by object guid; its immediate parent is
            // returned only if that parent is the built-in IO device.
            var node = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            if (node == null) return null;

            var parent = node.ParentNode;
            if (parent == null) return null;

            if (Utilities.IsBuiltInIo(parent.ProjectHandle, parent.ObjectGuid))
            {
                return parent;
            }

            return null;
        }

        private bool ValidateTurnsBits(Guid targetGuid, IDeviceObject deviceObj,
            IValidationResult result)
        {
            int sinTurnsBits, mulTurnsBits;
            // Unlike the clock checks, an unreadable or non-numeric turns value is itself an
            // error, and the check stops at the first such value.
            if (!GetIntValue(deviceObj, SSI_ENCODER_CONFIG_CONN_ID, SSI_ENCODER_CFG_PARAM_SIN_TURNS, out sinTurnsBits))
            {
                string errorText = string.Format(Resources.SSI_ENCODER_SETTING_CFG_VAL_INVALID, Resources.SSI_ENCODER_SETTING_SINGLE_TURN, string.Empty);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorText, targetGuid, (long)MessageCode.HIGH_SPEED_IO_PLUGIN_ERROR);
                return false;
            }
            if (!GetIntValue(deviceObj, SSI_ENCODER_CONFIG_CONN_ID, SSI_ENCODER_CFG_PARAM_MUL_TURNS, out mulTurnsBits))
            {
                string errorText = string.Format(Resources.SSI_ENCODER_SETTING_CFG_VAL_INVALID, Resources.SSI_ENCODER_SETTING_MULTIPLE_TURNS, string.Empty);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorText, targetGuid, (long)MessageCode.HIGH_SPEED_IO_PLUGIN_ERROR);
                return false;
            }

            // The two bit counts share the 32-bit limit: 16 + 16 passes, while 20 + 13 = 33 fails.
            if (sinTurnsBits + mulTurnsBits > MAX_BITS_OF_TURNS)
            {
                string errorText = string.Format(Resources.SSI_ENCODER_SETTING_BITS_EXCEED_MAX, MAX_BITS_OF_TURNS);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorText, targetGuid, (long)MessageCode.HIGH_SPEED_IO_PLUGIN_ERROR);
                return false;
            }
            return true;
        }


        private bool GetIntValue(IDeviceObject deviceObj, int connectorId, long paramId, out int intVal)
        {
            intVal = -1;
            string strVal;
            // intVal stays -1 when the read fails; when the read succeeds but parsing fails,
            // int.TryParse sets it to 0; either way the method returns false.
            var bRet = APEnvironment.DataElementHelper.GetValue(deviceObj, connectorId, paramId, null, out strVal);
            return (bRet && int.TryParse(strVal, out intVal));
        }


        private bool ValidateClockPauseTime(Guid targetGuid, IDeviceObject deviceObj, IValidationResult result)
        {
            bool bRet = true;
            string clkPauseStr;
            // A value that cannot be read is not checked and passes.
            if (APEnvironment.DataElementHelper.GetValue(deviceObj, SSI_ENCODER_CONFIG_CONN_ID, SSI_ENCODER_CFG_PARAM_CLK_PAUSE, null, out clkPauseStr))
            {
                ClockPauseTime clkPauseTime;
                // Enum.TryParse also accepts numeric strings that match no member, so IsDefined is
                // needed to reject them; the raw string goes into the message.
                bool bEnumParse = Enum.TryParse(clkPauseStr, out clkPauseTime);
                if (!bEnumParse || !Enum.IsDefined(typeof(ClockPauseTime), clkPauseTime))
                {
                    string errorText = string.Format(Resources.SSI_ENCODER_SETTING_CFG_VAL_INVALID, Resources.SSI_ENCODER_SETTING_CLOCK_PAUSE_TIME, clkPauseStr);
                    bRet = false;
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorText, targetGuid, (long)MessageCode.HIGH_SPEED_IO_PLUGIN_ERROR);

                }
            }
            return bRet;
        }


        private bool ValidateClockFrequency(Guid targetGuid, IDeviceObject deviceObj, IValidationResult result)
        {
            bool bRet = true;
            string clkFreqStr;
            // Same pattern as the pause-time check: an unreadable value passes, while an
            // unparsable or undefined one adds an error and makes the check return false.
            if (APEnvironment.DataElementHelper.GetValue(deviceObj, SSI_ENCODER_CONFIG_CONN_ID, SSI_ENCODER_CFG_PARAM_CLK_FREQ, null, out clkFreqStr))
            {
                ClockFrequency clkFreq;
                bool bEnumParse = Enum.TryParse(clkFreqStr, out clkFreq);
                if (!bEnumParse || !Enum.IsDefined(typeof(ClockFrequency), clkFreq))
                {
                    string errorText = string.Format(Resources.SSI_ENCODER_SETTING_CFG_VAL_INVALID, Resources.SSI_ENCODER_SETTING_CLOCK_FREQUENCY, clkFreqStr);
                    bRet = false;
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorText, targetGuid, (long)MessageCode.HIGH_SPEED_IO_PLUGIN_ERROR);
                }
            }
            return bRet;
        }
        #endregion
    }
}
