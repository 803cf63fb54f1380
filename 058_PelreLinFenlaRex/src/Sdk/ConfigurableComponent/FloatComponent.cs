/*
 * Stores a single-precision configuration item. Parsing accepts a sign, a decimal point and an
 * exponent, trying the invariant culture before the current culture. Committing always writes
 * invariant text, so values this class writes read back the same way under any culture.
 * NearlyEqual is a static helper that compares floats by relative difference.
 */
using System;
using System.Linq;
using System.Globalization;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，Single类型。
    /// </summary>
    public class FloatComponent : ConfigurableComponent<float>
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public FloatComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected override float ParseValue(string value)
        {
            float result;
            if (TryParseValue(value, out result))
            {
                return result;
            }
            throw new FormatException(string.Format("Failed to parse float from {0}", value == null ? string.Empty : value));
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out float result)
        {
            // These styles allow no thousands separators and no surrounding white space, so
            // "1.5E3" parses but " 1.5" does not.
            if (Single.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint
                | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }

            // Reached only when invariant parsing fails; for example, "1,5" under a culture whose
            // decimal separator is a comma yields 1.5.
            if (Single.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint
                | NumberStyles.AllowExponent, CultureInfo.CurrentCulture, out result))
            {
                return true;
            }

            return false;
        }
        protected override string ConvertValueToString()
        {
            // Invariant formatting writes a dot as the decimal separator whatever the current
            // culture is.
            return this._value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 比较两个浮点数是否相同。
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="epsilon"></param>
        /// <returns></returns>
        public static bool NearlyEqual(float a, float b, float epsilon = 1E-09f)
        {
            var absA = Math.Abs(a);
            var absB = Math.Abs(b);
            var diff = Math.Abs(a - b);

            // Exactly equal values, including equal infinities, return true before any division.
            if (a.Equals(b))
                return true;
            if (absA < epsilon * Single.MinValue || absB < epsilon * Single.MinValue
                || (absA + absB < Single.MinValue))
                return (diff < (epsilon * Single.MinValue));

            // Relative test: for a = 1 and b = 1.0000001f, diff / (absA + absB) is about 6e-8,
            // which is not below the default 1e-9, so the result is false.
            return (diff / (absA + absB) < epsilon);
        }
    }
}
