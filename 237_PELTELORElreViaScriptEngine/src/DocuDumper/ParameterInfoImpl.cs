/*
 * Describes a reflected parameter or return value, named through Root.GetUniqueParameterName. It
 * exposes the parameter's name, type, direction flags, optionality and default value, and needs no
 * work of its own when processed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public class ParameterInfoImpl : Element
    {
        private ParameterInfo parameterInfo;

        public ParameterInfoImpl(Root root, ParameterInfo parameterInfo) : base(root, root.GetUniqueParameterName(parameterInfo), parameterInfo)
        {
            this.parameterInfo = parameterInfo;
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public override string Name => parameterInfo.Name;

        public System.Type Type => parameterInfo.ParameterType;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ParameterKind
        {
            get
            {
                // Flags combine in the order In, Out, Retval, so an in-and-out parameter yields
                // "Input,Output". With no flag set the result is null and the property is omitted.
                var kinds = new List<string>(3);
                if (parameterInfo.IsIn) kinds.Add("Input");
                if (parameterInfo.IsOut) kinds.Add("Output");
                if (parameterInfo.IsRetval) kinds.Add("ReturnValue");

                if (kinds.Count == 1) return kinds[0];
                if (kinds.Count > 0) return string.Join(",", kinds);

                return null;
            }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(false)]
        public bool Optional => parameterInfo.IsOptional;

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("DC937C18-E9F0-434d-85B7-1B8F499E378A|32741A41-1094-4669-9BA6-466C93595DBA")]
        public object DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            internal set
            {
                // DBNull is mapped to null, so a parameter whose value was set to DBNull still
                // appears in the JSON, as null.
                if (value == System.DBNull.Value) _defaultValue = null;
                else _defaultValue = value;
            }
        }

        /// <summary>
        /// Starts equal to the DefaultValue attribute text above, so Json.NET drops DefaultValue
        /// unless the setter has been called.
        /// </summary>
        object _defaultValue = "DC937C18-E9F0-434d-85B7-1B8F499E378A|32741A41-1094-4669-9BA6-466C93595DBA";

        internal override void ProcessElement()
        {
        }
    }
}
