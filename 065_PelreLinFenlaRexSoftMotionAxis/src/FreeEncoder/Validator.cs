using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.SoftMotionAxis.Common;
using PELTELOR.ElreVia.Core.Compiler;
using PelreLin.FenlaRex.Core.Interface;
using Newtonsoft.Json.Linq;
using Objects = PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder
{
    /// <summary>
    /// Registered by type guid; the guid must stay stable for the validator to be found.
    /// </summary>
    [TypeGuid("{181C52EE-267F-4758-BBE9-1CC2E4FC28CB}")]
    public class Validator : CompileValidatorBase
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            // Only revision-level matches for the encoder type; every other device gets NoMatch.
            return DMC_EncoderType.Match(id) ? MatchCode.Device : MatchCode.Unknown;
        }

        protected override long ParamId_ScalingGearOutput1
        {
            get
            {
                // Returns the motor-turns id 5001 rather than SCALING_GEAR_OUTPUT1 (5003), even
                // though the property name refers to gear output.
                return DMC_EncoderType.SCALING_MOTOR_TURNS1; 
            }
        }

        protected override long ParamId_ScalingMotorTurns2
        {
            get
            {
                return DMC_EncoderType.SCALING_MOTOR_TURNS2;
            }
        }

        /// <summary>
        /// validate the scaling and mechanism settings after compile
        /// </summary>
        /// <param name="deviceObj">IDeviceObject instance </param>
        /// <param name="result">IValidationResult instance</param>
        /// <returns></returns>
        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Devices of other types are passed as valid so this validator does not block them.
            if (!DMC_EncoderType.Match(deviceObj))
                return true;
            
            // Short-circuits, so the mechanism settings are checked only when the scaling check
            // passes.
            return ValidateScalingIncs(deviceObj, result) && ValidateMechanismSettings(deviceObj, result);
        }
    }
}
