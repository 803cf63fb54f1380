using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// double parameter component
    /// </summary>
    public class DoubleComponent : ConfigurableComponent<double>
    {
        public DoubleComponent(IParameterProvider parameterProvider)
          :base(parameterProvider)
        {}

        // trigger to save the system file when changing type or value of the variable
        public override void SetValue(double newValue, bool isToCommit = true)
        {
            string strValue = null;
            //Get the value string from ParameterProvider for the double value component
            _parameterProvider.GetValue(out strValue);
            double tempValue = Double.NaN;

            if (!String.IsNullOrEmpty(strValue) && TryParseValue(strValue, out tempValue) && tempValue.Equals(newValue))
                return;
            ForceSetValue(newValue, isToCommit);
        }

        protected override double ParseValue(string value)
        {
            if (TryParseValue(value, out var _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse double from {0}", (value == null ? "" : value)));
        }

 

        protected override bool TryParseValue(string value, out double result)
        {
            // Invariant culture is tried first, so "1.5" always reads as 1.5. The current culture
            // only applies as a fallback, for example for comma decimals.
            if (double.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
                return true;
            return double.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.CurrentCulture, out result);
        }

        protected override string ConvertValueToString()
        {
            // Invariant culture keeps the saved text readable by the invariant parse in
            // TryParseValue.
            return _value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The  relative error cannot be used for values close to zero because the relative error becomes really high. In such cases we should use the absolute error, which should be very close to zero. A typical value for epsilon would be 10-14.
        /// 这种算法的弊端是在比较a，b与0附近数的大小时，会得到非预期的结果，因为这时候分母很小，导致商变得很大，所以此时应该使用绝对误差；另外当两个数同时非常大时，会导致c+d为inf，
        /// 这也不是我们想要的结果，所以我们要排除a和b都在0附近或a和b至少一个为无穷大的情况
        /// </summary>
        public static bool NearlyEqual(double a, double b, double epsilon = 1E-14)
        {
            double absA = Math.Abs(a);
            double absB = Math.Abs(b);
            double diff = Math.Abs(a - b);

            // Equal infinities would produce NaN in the relative branch, so they are returned here
            // first.
            if (a.Equals(b))
            { // shortcut, handles infinities
                return true;
            }
            //a或b为0或很小时   a和b至少一个是无穷大时         针对非浮点数的情况                             确保diff比无穷小要小；  
            if (absA < epsilon * 2.2250738585072014E-308 || absB < epsilon * 2.2250738585072014E-308 || (absA + absB) < 2.2250738585072014E-308)
            {
                //diff是绝对差值                           使用绝对差值算法
                return diff < (epsilon * 2.2250738585072014E-308);
            }
            else
            {
                // Relative error, scaled by the sum of the magnitudes.
                return diff / (absA + absB) < epsilon;
            }
        }
    }

    public class ReadonlyDoubleComponent : DoubleComponent
    {
        public ReadonlyDoubleComponent(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
