/*
 * Maps a Boolean configuration item to and from the strings its parameter provider stores. Loading
 * parses the stored text with Boolean.TryParse. Committing writes the value as text produced by
 * the IEC converter from SystemInstances.LanguageModelMgr. ConvertFromIECValue is overridden, so
 * IEC Boolean text is turned into .NET Boolean text instead of going through the base integer
 * conversion.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，Boolean类型。
    /// </summary>
    public class BoolComponent : ConfigurableComponent<Boolean>
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public BoolComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 从字符串转换为具体类型。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override bool ParseValue(string value)
        {
            bool result;
            // Boolean.TryParse matches "true" or "false" ignoring case; null or any other text
            // falls through to the FormatException.
            if (!Boolean.TryParse(value, out result))
            {
                throw new FormatException(string.Format("Failed to parse boolean from {0}", value ?? string.Empty));
            }

            return result;
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out bool result)
        {
            // No IEC conversion is applied before parsing, unlike the integer components, so the
            // stored text must already be in .NET Boolean form.
            return Boolean.TryParse(value, out result);
        }

        /// <summary>
        /// 转换为IEC格式字符串。
        /// </summary>
        /// <returns></returns>
        protected override string ConvertValueToString()
        {
            return SystemInstances.LanguageModelMgr
                .GetConverterToIEC(true, true, DisplayMode.Decimal)
                .GetBoolean(this._value);
        }

        /// <summary>
        /// 导出IEC为.Net对应的类型。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override string ConvertFromIECValue(string value)
        {
            // The result is Boolean.ToString, so it is "True" or "False".
            return SystemInstances.LanguageModelMgr
                .GetConverterFromIEC()
                .GetBoolean(value)
                .ToString();
        }
    }
}
