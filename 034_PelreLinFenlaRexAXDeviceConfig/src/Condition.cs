/*
 * Maps one JSON condition record: a parameter identified by id and component path, the value tied
 * to that condition, and a connector id, with ConditionEx adding a parent level.
 */
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    class Condition : ICondition
    {
        [JsonProperty("param_id")]
        public virtual long ParameterId { get; set; }

        [JsonProperty("compon_path")]
        public virtual string ComponentPath { get; set; }

        [JsonProperty("value")]
        public virtual string Value { get; set; }

        /// <summary>
        /// Filled by Parameter.Conditions after deserialization with the parameter whose conditions
        /// list holds this record.
        /// </summary>
        public IConditionalParameter Owner { get; set; }

        /// <summary>
        /// Stays -1 when the JSON object has no conn_id.
        /// </summary>
        [JsonProperty("conn_id")]
        public virtual int ConnectorId { get; set; } = -1;

    }

    class ConditionEx : Condition
    {
        [JsonProperty("parent_level")]
        public virtual int ParentLevel { get; set; }
    }
}
