using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，字符串类型。
    /// </summary>
    public class StringComponent : ConfigurableComponent<string>
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public StringComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected override string ParseValue(string value)
        {
            // The text is taken as is, so null or empty strings pass through unchanged.
            return value;
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out string result)
        {
            // Never fails, so loading a string never sets the bad-configuration warning.
            result = value;
            return true;
        }
    }
}
