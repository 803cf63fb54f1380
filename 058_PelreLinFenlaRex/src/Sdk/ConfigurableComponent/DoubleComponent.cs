using System;
using System.Linq;
using System.Globalization;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，Double类型。
    /// </summary>
    public class DoubleComponent : ConfigurableComponent<double>
    {
        /// <summary>
        /// 最小的正规化正双精度浮点数。
        /// </summary>
        private const double MinNormal = 2.2250738585072014e-308;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public DoubleComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 设置配置项目数值。因为浮点变量的值特性不支持直接比较。因此这个类使用其他方式来判断指定变量是否在需要设置为和当前值相同的值时不执行动作。
        /// </summary>
        /// <param name="newValue">配置项目数值。</param>
        /// <param name="isToCommit">配置项目数值在修改后是否要提交至外部。</param>
        public override void SetValue(double newValue, bool isToCommit = true)
        {
            // Compares against the value stored in the provider, not the field, and assumes the
            // provider is not null.
            string accessedValueStr;
            this._parameterProvider.GetValue(out accessedValueStr);

            double paramValue;
            // Like TryParseValue, this check tries the invariant culture first, and uses exact
            // equality, not NearlyEqual; an unreadable stored value always leads to a forced set.
            if (!String.IsNullOrEmpty(accessedValueStr) && TryParseValue(accessedValueStr, out paramValue) && paramValue.Equals(newValue))
                return;

            base.ForceSetValue(newValue, isToCommit);
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected override double ParseValue(string value)
        {
            double result;
            if (TryParseValue(value, out result))
            {
                return result;
            }
            throw new FormatException(string.Format("Failed to parse double from {0}", value == null ? string.Empty : value));
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out double result)
        {
            // The invariant culture is tried first so that text written by ConvertValueToString
            // reads back the same whatever the user's locale.
            if (Double.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint
                | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }

            // The fallback accepts the user's decimal separator, for example "1,5" under a comma
            // culture.
            if (Double.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint
              | NumberStyles.AllowExponent, CultureInfo.CurrentCulture, out result))
            {
                return true;
            }
            
            return false;
        }
        /// <summary>
        /// Invariant output keeps "." as the decimal separator whatever the user's locale.
        /// </summary>
        protected override string ConvertValueToString()
        {
            return this._value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 比较两个浮点数是否相同。
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="epsilon"></param>
        /// <returns></returns>
        public static bool NearlyEqual(double a, double b, double epsilon = 1e-14)
        {
            // Relative comparison: with the default epsilon of 1e-14, 1.0 and 1.0+1e-15 give a
            // ratio of about 5e-16 and count as equal.
            var absA = Math.Abs(a);
            var absB = Math.Abs(b);
            var diff = Math.Abs(a - b);

            // Exact equality is checked first, which also covers two equal infinities.
            if (a.Equals(b))
                return true;
            // Near zero the relative ratio is unstable, so an absolute threshold based on the
            // smallest normal double is used instead.
            if (absA < epsilon * MinNormal || absB < epsilon * MinNormal
                || (absA + absB < MinNormal))
                return (diff < (epsilon * MinNormal));
            else
                return (diff / (absA + absB) < epsilon);
        }
    }
}
