namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 装置配置组件，UInt64只读类型。
    /// </summary>
    public class ReadonlyUInt64Component : UInt64Component
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public ReadonlyUInt64Component(IParameterProvider parameterProvider) : base(parameterProvider)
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
