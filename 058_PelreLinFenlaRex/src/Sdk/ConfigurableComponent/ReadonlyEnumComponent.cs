/*
 * Makes an enum item read-only by turning CommitChange into a no-op that reports success. Values
 * still load, and SetValue still updates the in-memory value and raises OnChanged.
 */
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，枚举只读类型。
    /// </summary>
    public class ReadonlyEnumComponent<TEnum> : EnumComponent<TEnum> where TEnum : struct
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public ReadonlyEnumComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 提交更改。
        /// </summary>
        /// <returns></returns>
        public override bool CommitChange()
        {
            return true;
        }
    }
}
