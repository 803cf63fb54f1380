/*
 * Defines an integer configuration component for signal polarity, backed by a
 * ConnectorParameterProvider built from the constructor arguments. An optional second constructor
 * also records the channel's IO type. The display name comes from the item path, and the
 * description-file name is read through the parameter provider.
 */
using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// 信号极性配置组件
    /// </summary>
    public class PolarityConfig : IntComponent, IPolarityConfig
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="devObjProvider">设备对象实例IDeviceObjectProvider . TargetDevice属性值为＂RALLAVIK.HighSpeedIO.Interrupt＂.</param>
        /// <param name="devObjIdentifier">设备对象实例关联的设备对象系统标志</param>
        /// <param name="connectorId">与该组件一个或多个局部参数相关联的通道ID</param>
        /// <param name="paramId">设备对象描述文件中指定的互联端参数ID.</param>
        /// <param name="configItemPath">配置组件表示的队列，优先级的属性名</param>
        public PolarityConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath))
        {
        }

        /// <summary>
        /// Chains to the first constructor, so the parameter provider exists before ChannelType is
        /// assigned. With the five-argument constructor, ChannelType keeps the default value of
        /// IOType.
        /// </summary>
        public PolarityConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath, IOType channelType)
            : this(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath)
        {
            ChannelType = channelType;
        }

        #region Properties
        /// <summary>
        /// Hardware Configuration上显示的中断源名称
        /// </summary>
        public string VisibleName
        {
            // "Polarity_In" shows as "Polarity.In". A null ConfigItemPath makes this getter throw
            // NullReferenceException.
            get { return ConfigItemPath.Replace("_", "."); }
        }

        /// <summary>
        /// The protected setter lets only this class and its subclasses change the channel type
        /// after construction.
        /// </summary>
        public IOType ChannelType { get; protected set; }

        /// <summary>
        /// DDF文件里配置的VisibleName
        /// </summary>
        public string VisibleNamefromDDF
        {
            get
            {
                string str = null;
                // Returns whatever the provider wrote into str through the out parameter.
                _parameterProvider.GetVisibleName(out str);
                return str;
            }
        }
        #endregion
    }
}
