/*
 * Maps a configuration item onto a .NET enum type TEnum. Parsing first reads the text as a number:
 * it runs it through the base ConvertFromIECValue and int.TryParse, then converts that integer to
 * TEnum. If that fails, it matches the text as an enum member name. Committing writes the numeric
 * value, so a name that was loaded is written back as its integer. An optional IConverterFromIEC
 * can replace the default converter used by ConvertFromIECValue.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，枚举类型。
    /// </summary>
    public class EnumComponent<TEnum> : ConfigurableComponent<TEnum> where TEnum : struct
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public EnumComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        /// <param name="converter"></param>
        public EnumComponent(IParameterProvider parameterProvider, IConverterFromIEC converter) : base(parameterProvider, converter)
        {
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected override TEnum ParseValue(string value)
        {
            // Null or empty text throws ArgumentNullException, not FormatException.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            FormatException fe = new FormatException(string.Format("Failed to parse {0} from {1}", typeof(TEnum).Name, value));
            // TEnum is constrained only to struct, so a type argument that is not an enum is
            // rejected at parse time.
            if (!typeof(TEnum).IsEnum)
            {
                throw fe;
            }

            TEnum result;
            int intValue;
            if (int.TryParse(this.ConvertFromIECValue(value), out intValue))
            {
                try
                {
                    // Enum.ToObject accepts any integer, so "7" becomes (TEnum)7 even when no
                    // member has that value.
                    result = (TEnum)Enum.ToObject(typeof(TEnum), intValue);
                    return result;
                }
                catch (ArgumentException)
                {
                    // 转换失败了，这里不做任何动作。因为有单独设计的异常用于处理类型转换失败时抛出异常。
                }
            }

            // IsDefined with a string is an exact, case-sensitive name match, so the TryParse
            // below only sees a defined name.
            if (!Enum.IsDefined(typeof(TEnum), value))
            {
                throw fe;
            }

            if (Enum.TryParse<TEnum>(value, out result))
            {
                return result;
            }
            else
            {
                throw fe;
            }
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out TEnum result)
        {
            // Empty input, a non-enum TEnum and an unknown name throw here instead of returning
            // false. ConfigurableComponent<T>.LoadValue catches them and sets
            // COMPONENT_WARNING_BADCONFIGURATION, the same as a false result.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            FormatException fe = new FormatException(string.Format("Failed to parse {0} from {1}", typeof(TEnum).Name, value));
            if (!typeof(TEnum).IsEnum)
            {
                throw fe;
            }

            int intValue;
            if (int.TryParse(this.ConvertFromIECValue(value), out intValue))
            {
                try
                {
                    result = (TEnum)Enum.ToObject(typeof(TEnum), intValue);
                    return true;
                }
                catch (ArgumentException)
                {
                    // 转换失败了，这里不做任何动作。因为有单独设计的异常用于处理类型转换失败时抛出异常。
                }
            }

            if (!Enum.IsDefined(typeof(TEnum), value))
            {
                throw fe;
            }

            return Enum.TryParse<TEnum>(value, out result);
        }

        /// <summary>
        /// 转换为IEC格式字符串。
        /// </summary>
        /// <returns></returns>
        protected override string ConvertValueToString()
        {
            // Convert.ToInt32 yields the member's underlying value, so a member declared as 3 is
            // written as "3".
            return Convert.ToInt32(this._value).ToString();
        }
    }
}
