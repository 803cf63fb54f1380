using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    /// <summary>
    /// 提供必要的服务，所有服务都在这里定义；由于服务没有构造函数，这就等于必须从外部注入到实现中。
    /// Provides the required services, 
    /// all of which are defined here; 
    /// since the service has no constructor, 
    /// the equation must be injected into the 
    /// implementation from outside.
    /// </summary>
    public interface ICommonServiceProvider
    {
        IDiaDeviceRepository2 DiaDeviceRepo { get; }

        IDeviceTypeHelper DeviceTypeHelperInstance { get; }

        IDeviceRepository7 ElreViaDevRepo { get; }

        IDeviceObjectHelper DeviceObjectHelperInstance { get; }

        IProjectStructureHelper ProjectStructureHelperInstance { get; }

        IDeviceConverter DeviceConverter { get; }

        /// <summary>
        /// The WithoutRepoCheck form decides the same question without asking the repository.
        /// </summary>
        bool IsRootDeviceModule(IDeviceIdentification rootDeviceId, IDeviceIdentification id);
        bool IsRootDeviceModuleWithoutRepoCheck(IDeviceIdentification rootDeviceId, IDeviceIdentification id);

        /// <summary>
        /// 设备没有模块化并且是Controller展示的设备并且不是第三方设备
        /// </summary>
        /// <remarks>
        /// 统一, 是否为第三方设备, 是否是控制器节点
        /// 这样传遍各个接口, 实际上有些重复
        /// </remarks>
        bool IsControllerNode(IPSNode currentNode);
    }
}
