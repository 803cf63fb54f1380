/*
 * Stores a byte configuration item. Both parse paths first pass the stored text through the base
 * ConvertFromIECValue, which asks the IEC converter for an integer and returns its ToString. They
 * then apply Byte.TryParse, so a converted value above 255 fails. Committing writes plain decimal
 * text, or hexadecimal IEC text typed as USInt when the constructor flag is set.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，Byte类型。
    /// </summary>
    public class ByteComponent : ConfigurableComponent<byte>
    {
        /// <summary>
        /// Set once by the constructor; it changes only the commit format, not parsing.
        /// </summary>
        private bool _convertToIECValue;
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public ByteComponent(IParameterProvider parameterProvider, bool convertToIECValue = false) : base(parameterProvider)
        {
            _convertToIECValue = convertToIECValue;
        }

        /// <summary>
        /// 转换为字符串。重写这个方法是因为这个类型转换成字符串时需要使用字符串。
        /// </summary>
        /// <returns></returns>
        protected override string ConvertValueToString()
        {
            if (_convertToIECValue)
            {
                return SystemInstances.LanguageModelMgr
                    .GetConverterToIEC(true, true, DisplayMode.Hexadecimal)
                    .GetInteger(this._value, TypeClass.USInt);
            }
            // Default path: a value of 200 is written as "200".
            return this._value.ToString();
        }

        /// <summary>
        /// 从字符串中转换为具体类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override byte ParseValue(string value)
        {
            byte result;
            // The exception message quotes the raw input, not the converted text.
            if (!Byte.TryParse(this.ConvertFromIECValue(value), out result))
            {
                throw new FormatException(string.Format("Failed to parse Byte from {0}", value == null ? string.Empty : value));
            }

            return result;
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out byte result)
        {
            // Used by the generic LoadValue, where a false result sets
            // COMPONENT_WARNING_BADCONFIGURATION.
            return Byte.TryParse(this.ConvertFromIECValue(value), out result);
        }
    }
}
