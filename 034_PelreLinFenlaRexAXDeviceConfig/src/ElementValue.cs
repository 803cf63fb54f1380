/*
 * Describes a value's base type, optional range bounds, optional enumeration and default, all
 * filled by Json.NET, plus two derived flags for enumeration and range.
 */
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    class ElementValue : IElementValue
    {
        #region IElementValue members

        public bool IsEnumeration
        {
            get { return this.EnumerationValue != null; }
        }

        public bool IsRangeType
        {
            // True when either bound is set, e.g. Min "0" with no Max still counts as a range.
            get { return !string.IsNullOrEmpty(Max) || !string.IsNullOrEmpty(Min); }
        }

        /// <summary>
        /// Required.Always makes deserialization fail when base_type is missing or null.
        /// </summary>
        [JsonProperty("base_type", Required = Required.Always)]
        public string BaseType { get; protected set; }

        /// <summary>
        /// enum_values must be present in the JSON but may be null, and null makes IsEnumeration
        /// false.
        /// </summary>
        [JsonProperty("enum_values", Required = Required.AllowNull)]
        protected EnumerationValue _enumerationValue { get; set; }

        public IEnumerationValue EnumerationValue
        {
            get { return _enumerationValue; }
        }

        [JsonProperty("max")]
        public string Max { get; protected set; }
        [JsonProperty("min")]
        public string Min { get; protected set; }
        [JsonProperty("default")]
        public string DefaultValue { get; protected set; }
        #endregion
    }
}
