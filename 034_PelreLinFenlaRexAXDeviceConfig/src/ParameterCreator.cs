/*
 * Picks the IConditionalParameter type for a config entry from its operation type and, for other
 * operations, from the shape of its param_id value.
 */
using System.Text.RegularExpressions;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    class ParameterCreator
    {
        private const string PARAM_ID = "param_id";

        /// <summary>
        /// Protected, so the class is used through the static Create method.
        /// </summary>
        protected ParameterCreator()
        {

        }

        /// <summary>
        /// Create parameter instance by params
        /// </summary>
        /// <param name="paramSet"></param>
        /// <param name="configOp"></param>
        /// <param name="deviceAss"></param>
        /// <returns></returns>
        public static IConditionalParameter Create(IConfigParamSet paramSet, IConfigOperation configOp, ConfigData.DeviceAssociation deviceAss)
        {
            if (configOp == null)
            {
                // No operation means no parameter object.
                return null;
            }
            // Ordinal, case-sensitive comparison with "ConditionalValue".
            if (string.Equals(configOp.OperationType, Parameter.OP_CONDITIONAL_VALUE))
            {
                return new Parameter<ConditionalValue>(paramSet, configOp, deviceAss);
            }
            else
            {
                // Matches two digit runs joined by one tilde, e.g. "10~20" goes to ParameterRange,
                // while "10", "-5" or "10-20" go to Parameter.
                Regex reg = new Regex("^(\\d)+~(\\d)+$");
                string paramVal = paramSet.GetValue(PARAM_ID);
                if (!reg.IsMatch(paramVal))
                {
                    return new Parameter(paramSet, configOp, deviceAss);
                }
                return new ParameterRange(paramSet, configOp, deviceAss);
            }
        }
    }
}
