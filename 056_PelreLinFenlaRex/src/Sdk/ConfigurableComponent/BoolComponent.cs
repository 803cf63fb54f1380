/*
 * Binds a boolean parameter to its provider. Stored text is read with bool.TryParse. The current
 * value is written back in IEC boolean form through the language model's output converter. The
 * read-only variant reports commits as done without writing anything.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// bool parameter component
    /// </summary>
    public class BoolComponent : ConfigurableComponent<bool>
    {

        public BoolComponent(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override bool ParseValue(string value)
        {
            bool _value = false;
            // bool.TryParse accepts only True or False, in any letter case and with surrounding
            // whitespace. Anything else, including null, becomes a FormatException.
            if (!bool.TryParse(value, out _value))
            {
                throw new FormatException(string.Format("Failed to parse boolean from {0}", (value ?? "")));
            }
            return _value;
        }

        protected override bool TryParseValue(string value, out bool result)
        {
            return bool.TryParse(value, out result);
        }

        protected override string ConvertValueToString()
        {
            return SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.OutputRepresentationWithoutQuotationmarks).GetBoolean(_value);
        }

        protected override string ConvertFromIECValue(string value)
        {
            // Returns .NET text, True or False, so the result can be fed straight back to
            // bool.TryParse.
            return SystemInstances.LanguageModelMgr.GetConverterFromIEC().GetBoolean(value).ToString();
        }
    }

    public class ReadonlyBoolComponent : BoolComponent
    {
        public ReadonlyBoolComponent(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
