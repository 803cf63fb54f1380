/*
 * Parameter sets are string-keyed dictionaries of values. ConfigParamSet reads values as text, and
 * ConfigParamSet2 adds in-place updates of existing keys.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    public class ConfigParamSet : Dictionary<string, Object>, IConfigParamSet
    {
        public bool ContainsParam(string paramName)
        {
            return ContainsKey(paramName);
        }

        public string GetValue(string paramName)
        {
            // A missing key yields an empty string rather than null, so it reads the same as an
            // empty value.
            if (!TryGetValue(paramName, out var value))
                return string.Empty;

            // Values that are not strings are converted with ToString, so a number 5 comes back as
            // "5".
            return value is string ? value as string : value.ToString();
        }
    }

    public class ConfigParamSet2 : ConfigParamSet, IConfigParamSet2
    {
        public bool SetValue(string paramName, string value)
        {
            // Unknown keys are refused with false, so new parameters are never added.
            if (!ContainsKey(paramName))
                return false;

            this[paramName] = value;
            return true;
        }
    };
}
