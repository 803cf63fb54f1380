/*
 * Stores an unsigned 16-bit configuration item. Parsing passes IEC text through the base
 * ConvertFromIECValue before UInt16.TryParse. Committing writes plain decimal text, or hexadecimal
 * IEC text typed as UInt when the constructor flag is set. ParseRange is overridden, and
 * ConfigurableComponent<T>.LoadConfigData calls it after a successful load to fill Range.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，UInt16类型。
    /// </summary>
    public class UInt16Component : ConfigurableComponent<UInt16>
    {
        /// <summary>
        /// Set once by the constructor; it changes only the commit format, not parsing or range
        /// parsing.
        /// </summary>
        private bool _convertToIECValue;
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public UInt16Component(IParameterProvider parameterProvider, bool convertToIECValue = false) : base(parameterProvider)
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
                    .GetInteger(this._value, TypeClass.UInt);
            }
            return this._value.ToString();
        }

        /// <summary>
        /// 从字符串中转换为具体类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override UInt16 ParseValue(string value)
        {
            UInt16 result;
            if (UInt16.TryParse(this.ConvertFromIECValue(value), out result))
            {
                return result;
            }
            throw new FormatException(string.Format("Failed to parse UInt16 from {0}", value == null ? string.Empty : value));
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out UInt16 result)
        {
            return UInt16.TryParse(this.ConvertFromIECValue(value), out result);
        }

        /// <summary>
        /// 从文本解析配置项目范围
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        protected override UInt16[] ParseRange(string[] range)
        {
            UInt16[] rangeInValidType = null;
            if (range == null)
            {
                // LoadConfigData checks for null before calling, so it never reaches this throw.
                throw new FormatException("Failed to parse Range!");
            }

            // One slot per text entry, so the array length always equals the input length. An
            // entry whose converted text fails UInt16.TryParse keeps the default 0 at its index.
            rangeInValidType = new UInt16[(int)range.Length];
            for (int i = 0; i < range.Length; i++)
            {
                UInt16 uintResult;
                if (UInt16.TryParse(this.ConvertFromIECValue(range[i]), out uintResult))
                {
                    rangeInValidType[i] = uintResult;
                }
            }

            return rangeInValidType;
        }
    }
}
