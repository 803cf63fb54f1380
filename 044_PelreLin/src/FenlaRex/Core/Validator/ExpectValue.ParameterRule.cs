/*
 * Parses the expected-value part of a parameter rule into flags and values that
 * ParameterValidatorCreator uses to choose a validator. The constructor looks for the keys enum,
 * string, range and boolean. Each one present is read from its JSON text, passed through the
 * data-binding resolver with the given context, and sets its own flag, so several flags can be
 * true at once. A null or empty dictionary leaves every flag false and every value null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.Core.Utilities;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class ExpectValue : IExpectValue
    {
        private const string ENUM = "enum";
        private const string RANGE = "range";
        private const string MAX = "max";
        private const string MIN = "min";
        private const string BOOLEAN = "boolean";
        private const string STRING = "string";
        private const string TYPE = "data_type";
        /// <summary>
        /// Created for each instance. If the factory returns null, UpdateDataBinding yields null
        /// for every input.
        /// </summary>
        private readonly IDataBindingResolver _bindingResolver = DataBindingResolverFactory.Instance.Create();
        private bool _isEnum = false;
        private bool _isRange = false;
        private bool _isBool = false;
        private bool _isString = false;
        private IDictionary<string, string> _enumValues;

        public ExpectValue(IDictionary<string, object> expectedValues, object context)
        {
            if (expectedValues == null || !expectedValues.Any())
                return;

            if (expectedValues.ContainsKey(ENUM))
                InitializeEnumValues(expectedValues, context);

            if (expectedValues.ContainsKey(STRING))
                InitializeStringValues(expectedValues, context);

            if (expectedValues.ContainsKey(RANGE))
                InitializeRangeValues(expectedValues, context);

            if (expectedValues.ContainsKey(BOOLEAN))
                InitializeBoolValue(expectedValues, context);
        }

        public bool IsEnum
        {
            get { return _isEnum; }
        }

        public bool IsRange
        {
            get { return _isRange; }
        }

        public bool IsBoolean
        {
            get { return _isBool; }
        }

        public bool IsString
        {
            get { return _isString; }
        }

        public IDictionary<string, string> EnumValues
        {
            get { return _enumValues; }
        }

        public TypeClass DataType { get; private set; }
        public string Max { get; private set; }

        public string Min { get; private set; }

        public string ExpectBool { get; private set; }

        public IList<string> ExpectStrings { get; private set; }

        /// <summary>
        /// Returns the resolved text, or null when there is no resolver or resolution fails. Enum
        /// entries that resolve to null are dropped, while Max, ExpectBool and string entries keep
        /// the null.
        /// </summary>
        protected string UpdateDataBinding(object context, string src)
        {
            if (_bindingResolver != null && _bindingResolver.TryResolve(src, context, out var binding))
                return binding;

            return null;
        }

        protected void InitializeEnumValues(IDictionary<string, object> expectedValues, object context)
        {
            // Expects a JSON array of objects with name and value. Entries whose value or name
            // resolves empty are skipped, and so is a value repeated later, so the first one wins.
            // If the resolver returns text unchanged,
            // [{name:"On",value:"1"},{name:"Enabled",value:"1"}] gives the single key "1" mapped
            // to "On". The enum flag is set once the array is non-empty, even if every entry is
            // then dropped.
            var enumObjs = JsonConvert.DeserializeObject<List<EnumValue>>(expectedValues[ENUM].ToString());
            if (enumObjs.Count > 0)
            {
                _isEnum = true;
                _enumValues = new Dictionary<string, string>();
                foreach (var eObj in enumObjs)
                {
                    var strValue = UpdateDataBinding(context, eObj.Value);
                    var strName = UpdateDataBinding(context, eObj.Name);
                    if (!string.IsNullOrEmpty(strValue) && !string.IsNullOrEmpty(strName) && !_enumValues.ContainsKey(strValue))
                        _enumValues.Add(strValue, strName);
                }
            }
        }

        protected void InitializeStringValues(IDictionary<string, object> expectedValues, object context)
        {
            var strVals = JsonConvert.DeserializeObject<List<string>>(expectedValues[STRING].ToString());
            if (strVals != null && strVals.Count > 0)
            {
                // Select is lazy, and building the list runs the resolver once per entry, in
                // order.
                var strs = strVals.Select(strVal => UpdateDataBinding(context, strVal));
                _isString = true;
                ExpectStrings = new List<string>(strs);
            }
        }

        /// <summary>
        /// Reads a flat JSON object of strings. data_type must name a TypeClass member, or DataType
        /// keeps its default. Only max goes through the resolver, while min is stored as written.
        /// </summary>
        protected void InitializeRangeValues(IDictionary<string, object> expectedValues, object context)
        {
            var range = JsonConvert.DeserializeObject<Dictionary<string, string>>(expectedValues[RANGE].ToString());
            if (range != null)
            {
                _isRange = true;
                if (range.ContainsKey(TYPE) && Enum.TryParse(range[TYPE].ToString(), out TypeClass typeClass))
                    DataType = typeClass;

                if (range.ContainsKey(MAX))
                    Max = UpdateDataBinding(context, range[MAX]);

                if (range.ContainsKey(MIN))
                    Min = range[MIN];
            }
        }

        /// <summary>
        /// The boolean entry is cast straight to string, so in the dictionary it must already be a
        /// string, not a JSON bool.
        /// </summary>
        protected void InitializeBoolValue(IDictionary<string, object> expectedValues, object context)
        {
            _isBool = true;
            ExpectBool = UpdateDataBinding(context, (string)expectedValues[BOOLEAN]);
        }

        /// <summary>
        /// Shape of one element in the enum JSON array.
        /// </summary>
        private class EnumValue
        {
            [JsonProperty("name")] public string Name { get; set; }
            [JsonProperty("value")] public string Value { get; set; }
        }
    }
}
