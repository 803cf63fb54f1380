/*
 * Wraps one element value read from the condition_value JSON field and exposes it read-only
 * through IConditionalValue.
 */
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    class ConditionalValue : IConditionalValue, ICustomizedItem
    {
        /// <summary>
        /// Json.NET sets this private property because it carries JsonProperty.
        /// </summary>
        [JsonProperty("condition_value")]
        private ElementValue _value { get; set; }

        public IElementValue Value
        {
            get { return _value; }
        }
    }
}
