using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，UInt32只读类型。
    /// </summary>
    public class ReadonlyUInt32Component : UInt32Component
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public ReadonlyUInt32Component(IParameterProvider parameterProvider) : base(parameterProvider)
        {
        }

        /// <summary>
        /// 提交更改。
        /// </summary>
        /// <returns></returns>
        public override bool CommitChange()
        {
            // Always reports success without writing, so the parameter is never changed through
            // this component.
            return true;
        }
    }
}
