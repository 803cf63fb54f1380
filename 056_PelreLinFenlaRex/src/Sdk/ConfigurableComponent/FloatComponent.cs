using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// float parameter component
    /// </summary>
    public class FloatComponent : ConfigurableComponent<float>
    {
        public FloatComponent(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override float ParseValue(string value)
        {
            if (TryParseValue(value, out float _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse float from {0}", (value == null ? "" : value)));
        }

        protected override bool TryParseValue(string value, out float result)
        {

            // Same order as DoubleComponent: invariant culture first, then the current culture.
            if (float.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
                return true;
            else
                return float.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.CurrentCulture, out result);
        }

        protected override string ConvertValueToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The  relative error cannot be used for values close to zero because the relative error becomes really high. In such cases we should use the absolute error, which should be very close to zero. A typical value for epsilon would be 10-14.
        /// 这种算法的弊端是在比较a，b与0附近数的大小时，会得到非预期的结果，因为这时候分母很小，导致商变得很大，所以此时应该使用绝对误差；另外当两个数同时非常大时，会导致c+d为inf，
        /// 这也不是我们想要的结果，所以我们要排除a和b都在0附近或a和b至少一个为无穷大的情况
        /// </summary>
        public static bool NearlyEqual(float a, float b, float epsilon = 1E-09f)
        {
            float absA = Math.Abs(a);
            float absB = Math.Abs(b);
            float diff = Math.Abs(a - b);

            //a或b为0或很小时diff取绝对差值                           使用绝对差值算法
            if (a == b || diff < (epsilon * Single.Epsilon))
            {
                return true;
            }
            //a和b至少一个是无穷大时总是进入这个判断语句 or a或b为0或很小时                      确保diff比无穷小要小succeed
            if (absA < epsilon * Single.Epsilon || absB < epsilon * Single.Epsilon || (absA + absB) < Single.Epsilon)
            {
                return diff < (epsilon * Single.Epsilon);
            }
            else   
            {    
                // Relative error, the same form as DoubleComponent.NearlyEqual.
                return diff / (absA + absB) < epsilon;
            }
        }
    }

    public class ReadonlyFloatComponent : FloatComponent
    {
        public ReadonlyFloatComponent(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
