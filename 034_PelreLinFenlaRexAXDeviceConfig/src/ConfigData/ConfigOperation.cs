/*
 * Describes one operation of a device association as read from JSON: its op code, its parameter
 * sets, a validation severity, child references and an index.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using Newtonsoft.Json;
using IConfigOperation = PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers.IConfigOperation;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class ConfigOperation : IConfigOperation
    {
        [JsonProperty("op")]
        public string OperationType { get; set; }

        [JsonProperty("params")]
        private readonly List<ConfigParamSet2> _paramSetList;

        [JsonProperty(PropertyName = "severity", Required = Required.Default)]
        public uint ValidationSeverity { get; set; }

        public IEnumerable<IConfigParamSet> ParamSetList
        {
            // The list is wrapped read-only, but the parameter sets inside it stay mutable through
            // ConfigParamSet2.SetValue.
            get { return _paramSetList.AsReadOnly(); }
        }

        [JsonProperty("child")]
        public IList<int> Child { get; set; }

        /// <summary>
        /// Stays -1 when the JSON has no "index" key.
        /// </summary>
        [JsonProperty(PropertyName = "index", Required = Required.Default)]
        public int Index { get; set; } = -1;
    };
}
