// Written for this build: the native page customization data that 065's NativePageCustomizationProvider reads from its
// embedded JSON (the layout of 034's NativePageCustomizationConfigData: a list of "params").
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal class NativePageCustomizationConfigData
    {
        [JsonProperty("params")]
        public List<NativePageCustomizationParam> ParamSetList { get; set; }
    }

    internal class NativePageCustomizationParam
    {
        [JsonProperty("page_type")]
        public string PageType { get; set; }

        [JsonProperty("items")]
        public List<Dictionary<string, object>> ItemList { get; set; }
    }
}
