/*
 * Wraps a configuration parser and a logical function type so callers can get the device
 * identifications tied to that function. Both device properties ask the parser again on every
 * read, and nothing is cached. When the constructor received a null parser, both return null.
 */
using PELTELOR.ElreVia.Core.Device;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public class DeviceObjectInfo : IDeviceObjectInfo
    {
        #region Fields
        protected IConfigurationParser _configParser;
        protected LogicalFunctionType _functionType;
        #endregion

        public DeviceObjectInfo(IConfigurationParser configParser, LogicalFunctionType funcType)
        {
            _configParser = configParser;
            _functionType = funcType;
        }

        #region Public Properties
        /// <summary>
        /// 设备对象实例Guid
        /// <remarks>需要下载和在线管理，必须设置.</remarks>
        /// </summary>
        public Guid DeviceInstanceGuid { get; set; }
        /// <summary>
        /// 逻辑功能关联的物理设备
        /// </summary>
        public virtual IDeviceIdentification ParentDevice
        {
            get 
            {
                // The stored function type picks which device is resolved. The null-conditional
                // returns null instead of throwing when no parser was supplied.
                return _configParser?.GetParentDeviceIdentification(_functionType);
            } 
        }
        /// <summary>
        /// 设备对象标识（BCI或DAP）
        /// </summary>
        public IDeviceIdentification TargetDevice
        {
            get
            {
                // This works like ParentDevice but asks the parser for the function's own device
                // identification rather than its parent.
                return _configParser?.GetDeviceIdentification(_functionType);
            }
        }

        /// <summary>
        /// 设备配置信息解析实例
        /// </summary>
        public IConfigurationParser ConfigParser
        {
            get
            {
                return _configParser;
            }
        }
        #endregion
    }
}
