/*
 * Defines two unsigned-integer configuration components. Each is backed by a
 * ConnectorParameterProvider built from the device object provider, identifier, connector id,
 * parameter id and item path given to the constructor. The display name comes from the item path
 * with underscores turned into dots, while the description-file name is read through the parameter
 * provider. FilterConfig2 adds a name that can be set and takes precedence when it holds
 * non-whitespace text.
 */
using System;
using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// 滤波器当量配置组件
    /// </summary>
    public class FilterConfig : UInt32Component, IFilterConfig
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="devObjProvider">设备对象实例IDeviceObjectProvider . TargetDevice属性值为＂RALLAVIK.HighSpeedIO.Interrupt＂.</param>
        /// <param name="devObjIdentifier">设备对象实例关联的设备对象系统标志</param>
        /// <param name="connectorId">与该组件一个或多个局部参数相关联的通道ID</param>
        /// <param name="paramId">设备对象描述文件中指定的互联端参数ID.</param>
        /// <param name="configItemPath">配置组件表示的队列，优先级的属性名</param>
        public FilterConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath))
        {
        }

        #region Properties
        /// <summary>
        /// Hardware Configuration上显示的中断源名称
        /// </summary>
        public string VisibleName
        {
            // For an item path "Filter_Time" this returns "Filter.Time". A null path returns null.
            get { return ConfigItemPath?.Replace("_", "."); }
            // Assignments have no effect, so this name always follows the item path.
            set { }
        }

        /// <summary>
        /// DDF文件里配置的VisibleName
        /// </summary>
        public string VisibleNamefromDDF
        {
            get
            {
                string str = null;
                // The provider writes the name into str through the out parameter, and the getter
                // returns whatever was written.
                _parameterProvider.GetVisibleName(out str);
                return str;
            }
        }
        #endregion
    }

    /// <summary>
    /// VisibleName is hidden with new, not overridden. Code that holds this object as a
    /// FilterConfig still reads the base getter and never sees the assigned name.
    /// </summary>
    public class FilterConfig2 : FilterConfig
    {
        private string _visibleName;
        public FilterConfig2(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int connectorId, long paramId, string configItemPath)
            : base(devObjProvider, devObjIdentifier, connectorId, paramId, configItemPath)
        {
        }

        #region Properties
        /// <summary>
        /// Hardware Configuration上显示的中断源名称
        /// </summary>
        public new string VisibleName
        {
            get
            {
                // An assigned name such as "Input Filter" wins. A null, empty or whitespace-only
                // value falls back to the item path, so "Filter_Time" again becomes "Filter.Time".
                if (!string.IsNullOrWhiteSpace(_visibleName))
                    return _visibleName;
                return base.ConfigItemPath?.Replace("_", ".");
            }
            set
            {
                _visibleName = value;
            }
        }
        #endregion
    }
}
