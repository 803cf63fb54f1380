/*
 * Defines an integer configuration component for an interrupt source priority. It is backed by a
 * ConnectorParameterProvider built from the constructor arguments and shows a display name taken
 * from the item path.
 */
using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// 中断源优先级配置组件
    /// </summary>
    public class InterruptConfig : IntComponent, IInterruptConfig
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="devObjProvider">设备对象实例IDeviceObjectProvider . TargetDevice属性值为＂RALLAVIK.HighSpeedIO.Interrupt＂.</param>
        /// <param name="devObjIdentifier">设备对象实例关联的设备对象系统标志</param>
        /// <param name="connectorId">与该组件一个或多个局部参数相关联的通道ID</param>
        /// <param name="paramId">设备对象描述文件中指定的互联端参数ID.</param>
        /// <param name="configItemPath">配置组件表示的队列，优先级的属性名</param>
        public InterruptConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath))
        {
        }

        #region Properties
        public string VisibleName
        {
            // Underscores become dots, so "Int_Priority" shows as "Int.Priority". Without a
            // null-conditional, a null ConfigItemPath makes this getter throw
            // NullReferenceException.
            get { return ConfigItemPath.Replace("_", "."); }
        }
        #endregion
    }
}
