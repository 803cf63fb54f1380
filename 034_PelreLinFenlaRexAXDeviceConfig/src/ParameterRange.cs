/*
 * Parameter variant that reads a parameter-id range string and a list of conditions from its
 * parameter set. Both are read lazily on first access and cached afterwards.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class ParameterRange : Parameter
    {
        /// <summary>
        /// Null until ParameterIdRange is first read.
        /// </summary>
        private string _parameterIdRange;

        public ParameterRange(IConfigParamSet paramSet, IConfigOperation op, DeviceAssociation deviceAss) : base(paramSet, op, deviceAss)
        {
        }

        public string ParameterIdRange
        {
            get
            {
                if (_parameterIdRange == null)
                {
                    if (_configParamSet == null)
                    {
                        // Thrown only when no parameter set was given to the base class.
                        throw new InvalidOperationException("ShowHideParameter has not been initialized properly");
                    }
                    _parameterIdRange = _configParamSet.GetValue(PARAM_PARAM_ID);
                }
                return _parameterIdRange;
            }
        }

        public override IEnumerable<ICondition> Conditions
        {
            get
            {
                if (_conditions == null)
                {
                    // The conditions are created as ConditionEx objects, and each one gets this
                    // parameter as its Owner before the list is cached and returned.
                    _conditions = JsonConvert.DeserializeObject<List<ConditionEx>>(ConfigParamSet.GetValue(PARAM_CONDITIONS));
                    foreach (ICondition condition in _conditions)
                    {
                        condition.Owner = this;
                    }
                }

                return _conditions;
            }
        }
    }
}
