using Newtonsoft.Json;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    /// <summary>
    /// For deserialize config json file.
    /// </summary>
    class ValidatorConfigData
    {
        [JsonProperty("ValidatorConfig")]
        public List<ValidatorConfig> ConfigList { get; set; }

        public static ValidatorConfigData FromJson(string json)
            => JsonConvert.DeserializeObject<ValidatorConfigData>(json);
    }

    /// <summary>
    /// One config block, applied to every device whose id is in "ids".
    /// </summary>
    class ValidatorConfig
    {
        [JsonProperty("annotation")]
        public string Annotation { get; set; }

        [JsonProperty("ids")]
        public List<string> DeviceIds { get; set; }

        [JsonProperty("specialcases", Required = Required.Default)]
        public List<string> SpecialCases { get; set; }

        [JsonProperty("checklist")]
        public List<CheckPointConfig> Paramters { get; set; }

        [JsonProperty("incrementlist")]
        public List<IncrementInfo> Increments { get; set; }
    }

    /// <summary>
    /// Index and subindex are hex strings parsed with base 16. sdoname is optional and falls back
    /// to keyname.
    /// </summary>
    public class CheckPointConfig : ICheckPointConfig
    {
        [JsonProperty("keyname")]
        public string KeyName { get; set; }

        [JsonProperty("index")]
        public string Index { get; set; }

        [JsonProperty("subindex")]
        public string SubIndex { get; set; }

        [JsonProperty("sdoname", Required = Required.Default)]
        public string SDOName { get; set; }

        /// <summary>
        /// Private fields let Json.NET fill the lists, which are exposed only read-only. The
        /// getters still allow for null if the JSON sets null explicitly.
        /// </summary>
        [JsonProperty("commoncases", Required = Required.Default)]
        private List<CheckCase> _commoncases = new List<CheckCase>();

        [JsonProperty("sdocases", Required = Required.Default)]
        private List<CheckCase> _cases = new List<CheckCase>();

        public IEnumerable<ICheckPoint> CommonCases => _commoncases?.AsReadOnly();

        public IEnumerable<ICheckPoint> SDOCases => _cases?.AsReadOnly();
    }

    public class CheckCase : ICheckPoint
    {
        [JsonProperty("checkpoint")]
        public string CheckPoint { get; set; }

        [JsonProperty("precondition", Required = Required.Default)]
        private PreCondition _preCondition;
        public IPreCondition PreCondition => _preCondition;

        [JsonProperty("expression", Required = Required.Default)]
        public string Expression { get; set; }

        [JsonProperty("targetvalue", Required = Required.Default)]
        public string TargetValue { get; set; }

        [JsonProperty("message", Required = Required.Default)]
        public string CaseMessage { get; set; }

        /// <summary>
        /// Defaults to Warning when the JSON omits severity.
        /// </summary>
        [JsonProperty("severity", Required = Required.Default)]
        public PELTELOR.ElreVia.Core.Messages.Severity CaseSeverity { get; set; } = PELTELOR.ElreVia.Core.Messages.Severity.Warning;

        public void SetPreCondition(PreCondition preCondition)
        {
            _preCondition = preCondition;
        }
    }

    public class PreCondition : IPreCondition
    {
        [JsonProperty("preindex", Required = Required.Default)]
        public string PreIndex { get; set; }

        [JsonProperty("presubindex", Required = Required.Default)]
        public string PreSubIndex { get; set; }

        [JsonProperty("preparameterid", Required = Required.Default)]
        public string PreParameterId { get; set; }

        [JsonProperty("preparametername", Required = Required.Default)]
        public string PreParameterName { get; set; }

        /// <summary>
        /// Expression is the only precondition property without Required.Default.
        /// </summary>
        [JsonProperty("expression")]
        public string Expression { get; set; }

        /// <summary>
        /// Defaults to true when the key is absent from the JSON.
        /// </summary>
        [JsonProperty("isdriveobject", Required = Required.Default)]
        public bool IsDriveObject { get; set; } = true;
    }

    /// <summary>
    /// Index range and offset come as strings, for CalculateSDOIndex to interpret.
    /// </summary>
    public class IncrementInfo : IIncrementInfo
    {
        [JsonProperty("min_index")]
        public string Min { get; set; }

        [JsonProperty("max_index")]
        public string Max { get; set; }

        [JsonProperty("offset")]
        public string Offset { get; set; }

        [JsonProperty("is_positioned_by_drive")]
        public bool IsPositionedByDrive { get; set; }
    }
}
