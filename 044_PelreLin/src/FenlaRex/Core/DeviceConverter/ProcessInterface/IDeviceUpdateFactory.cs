using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    /// <summary>
    /// 设备更新接口工厂
    /// </summary>
    public interface IDeviceUpdateFactory
    {
        /// <summary>
        /// 根据父节点设备信息创建当前节点设备信息
        /// </summary>
        IDeviceUpdate Create(IDeviceUpdate parentDeviceUpdate, IPSNode node, IDeviceIdentification newDeviceId);
    }
}
