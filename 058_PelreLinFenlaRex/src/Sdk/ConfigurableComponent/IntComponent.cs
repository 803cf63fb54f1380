/*
 * Stores a 32-bit signed configuration item; int is Int32, so it parses the same way as
 * Int32Component. Both parsers pass the stored text through the base ConvertFromIECValue before
 * int.TryParse. Committing uses the base ToString.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，Int32类型。
    /// </summary>
    public class IntComponent : ConfigurableComponent<int>
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public IntComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected override int ParseValue(string value)
        {
            int result;
            // A converted value outside the int range makes TryParse fail, which becomes a
            // FormatException here.
            if (int.TryParse(this.ConvertFromIECValue(value), out result))
            {
                return result;
            }
            throw new FormatException(string.Format("Failed to parse Int from {0}", value == null ? string.Empty : value));
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out int result)
        {
            // Used by the generic LoadValue, where a false result sets
            // COMPONENT_WARNING_BADCONFIGURATION instead of throwing.
            return int.TryParse(this.ConvertFromIECValue(value), out result);
        }
    }
}
