/*
 * Stores an unsigned 32-bit configuration item. Parsing passes IEC text through the base
 * ConvertFromIECValue before UInt32.TryParse, and committing uses the base ToString. ParseRange is
 * overridden, and ConfigurableComponent<T>.LoadConfigData calls it after a successful load to fill
 * Range.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，UInt32类型。
    /// </summary>
    public class UInt32Component : ConfigurableComponent<UInt32>
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public UInt32Component(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected override UInt32 ParseValue(string value)
        {
            UInt32 result;
            if (UInt32.TryParse(this.ConvertFromIECValue(value), out result))
            {
                return result;
            }
            throw new FormatException(string.Format("Failed to parse UInt32 from {0}", value == null ? string.Empty : value));
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected override bool TryParseValue(string value, out UInt32 result)
        {
            return UInt32.TryParse(this.ConvertFromIECValue(value), out result);
        }

        /// <summary>
        /// 从文本解析配置项目范围
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        protected override UInt32[] ParseRange(string[] range)
        {
            UInt32[] rangeInValidType = null;
            if (range == null)
            {
                // LoadConfigData checks for null before calling, so it never reaches this throw.
                throw new FormatException("Failed to parse Range!");
            }

            // One slot per text entry, so the array length always equals the input length. An
            // entry whose converted text fails UInt32.TryParse, for example a negative number,
            // keeps the default 0 at its index.
            rangeInValidType = new UInt32[(int)range.Length];
            for (int i = 0; i < range.Length; i++)
            {
                UInt32 uintResult;
                if (UInt32.TryParse(this.ConvertFromIECValue(range[i]), out uintResult))
                {
                    rangeInValidType[i] = uintResult;
                }
            }

            return rangeInValidType;
        }
    }
}
