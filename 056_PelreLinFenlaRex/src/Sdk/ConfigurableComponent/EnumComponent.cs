/*
 * Maps an enum parameter to and from provider text. Parsing first sends the text through the base
 * IEC integer conversion and casts any resulting integer to the enum. Otherwise the text must be
 * the exact name of a defined member. Values are written back as their integer, so stored text
 * normally takes the numeric path on reload.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// The Enum based parameter component
    /// </summary>
    public class EnumComponent<TEnum> : ConfigurableComponent<TEnum>
    where TEnum : struct
    {
        public EnumComponent(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        public EnumComponent(IParameterProvider parameterProvider, IConverterFromIEC converter)
          : base(parameterProvider, converter)
        { }

        protected override TEnum ParseValue(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }
            FormatException ex = new FormatException(string.Format("Failed to parse {0} from {1}", typeof(TEnum).Name, value));
            if (!typeof(TEnum).IsEnum)
                throw ex;
            TEnum en;
            // Enum.ToObject does not check that the number names a defined member, so any integer
            // is returned as a cast value.
            if (int.TryParse(ConvertFromIECValue(value), out int num))
            {
                try
                {
                    en = (TEnum)Enum.ToObject(typeof(TEnum), num);
                    return en;
                }
                catch (ArgumentException)
                {

                }
            }
            // Enum.IsDefined with a string matches a single member name exactly, letter case
            // included. Comma-joined names are therefore rejected before Enum.TryParse runs.
            if (!Enum.IsDefined(typeof(TEnum), value))
                throw ex;


            if (!Enum.TryParse(value, out en))
                throw ex;
            return en;
        }

        protected override bool TryParseValue(string value, out TEnum result)
        {
            // Empty or null text and undefined names throw here rather than return false. The base
            // LoadValue catches these and sets the ParseValueFailed status.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }
            FormatException ex = new FormatException(string.Format("Failed to parse {0} from {1}", typeof(TEnum).Name, value));
            if (!typeof(TEnum).IsEnum)
                throw ex;
            if (int.TryParse(ConvertFromIECValue(value), out int num))
            {
                try
                {
                    result = (TEnum)Enum.ToObject(typeof(TEnum), num);
                    return true;
                }
                catch (ArgumentException)
                {}
            }
            if (!Enum.IsDefined(typeof(TEnum), value))
                throw ex;

            return Enum.TryParse(value, out result);
        }

        protected override string ConvertValueToString()
        {
            return Convert.ToInt32(_value).ToString();
        }
    }

    public class ReadonlyEnumComponent<TEnum> : EnumComponent<TEnum> where TEnum : struct
    {
        public ReadonlyEnumComponent(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
