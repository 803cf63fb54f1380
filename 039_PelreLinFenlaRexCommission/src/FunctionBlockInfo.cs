/*
 * Describes a function block by its placeholder, block type, initializer and after-read-inputs
 * text. The JsonProperty attributes map these to the JSON names, and also let Json.NET set the
 * private setters during deserialization. GetComplexType combines the placeholder and block type,
 * and Clone produces a copy that is independent of the original.
 */
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Commission
{
    internal class FunctionBlockInfo : IFunctionBlockInfo, System.ICloneable
    {
        private string _complexType;
        public FunctionBlockInfo()
        {

        }

        public FunctionBlockInfo(string placeholder, string fbType, string initializer = null, string afterReadInputs = null)
        {
            this.Placeholder = placeholder;
            this.FbType = fbType;
            this.Initializer = initializer;
            this.AfterReadInputs = afterReadInputs;
        }
        [JsonProperty("placeholder")]
        public string Placeholder { get; private set; }
        [JsonProperty("fb_type")]
        public string FbType { get; private set; }
        [JsonProperty("initializer")]
        public string Initializer { get; private set; }
        [JsonProperty("afterReadInputs")]
        public string AfterReadInputs { get; private set; }

        /// <summary>
        /// Built on the first call and cached; for example, placeholder "Lib" and type "Timer" give
        /// "Lib.Timer". A null or empty cache is rebuilt on every call.
        /// </summary>
        public string GetComplexType()
        {
            if (string.IsNullOrEmpty(this._complexType))
            {
                this._complexType = $"{this.Placeholder}.{this.FbType}";
            }
            return this._complexType;
        }

        /// <summary>
        /// MemberwiseClone already copies every field, including the cached complex type; since
        /// strings are immutable, sharing them with the original is harmless.
        /// </summary>
        public object Clone()
        {
            FunctionBlockInfo cloneFbInfo = (FunctionBlockInfo)this.MemberwiseClone();
            cloneFbInfo.Initializer = this.Initializer;
            cloneFbInfo.FbType = this.FbType;
            cloneFbInfo.AfterReadInputs = this.AfterReadInputs;
            cloneFbInfo.Placeholder = this.Placeholder;

            return cloneFbInfo;
        }
    }
}
