/*
 * Root of the native page customization JSON: the "params" array maps to the ParamSetList entries.
 */
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.Core.Interface;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class NativePageCustomizationConfigData
    {
        [JsonProperty("params")]
        public List<NativePageCustomizationParam> ParamSetList { get; set; }
    }
}
