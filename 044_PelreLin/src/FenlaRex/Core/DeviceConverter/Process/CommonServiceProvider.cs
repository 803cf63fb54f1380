// Written for this build: the device converter's own missing service provider (not shipped), with only what its callers use.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Process
{
    /// <summary>
    /// The services the request's steps use, taken from the part's environment and helpers.
    /// </summary>
    internal class CommonServiceProvider : ICommonServiceProvider
    {
        public CommonServiceProvider(IDeviceConverter deviceConverter)
        {
            DeviceConverter = deviceConverter;
        }

        public IDiaDeviceRepository2 DiaDeviceRepo => APEnvironment.DiaDeviceRepo;

        public IDeviceTypeHelper DeviceTypeHelperInstance => DeviceTypeHelper.Instance;

        public IDeviceRepository7 ElreViaDevRepo => APEnvironment.ElreViaDevRepo;

        public IDeviceObjectHelper DeviceObjectHelperInstance => DeviceObjectHelper.Instance;

        public IProjectStructureHelper ProjectStructureHelperInstance => ProjectStructureHelper.Instance;

        public IDeviceConverter DeviceConverter { get; }

        /// <summary>
        /// A module of the root device: a module id of the same type and id as the root device,
        /// that the device repository holds under the root device's version.
        /// </summary>
        public bool IsRootDeviceModule(IDeviceIdentification rootDeviceId, IDeviceIdentification id)
        {
            if (!IsRootDeviceModuleWithoutRepoCheck(rootDeviceId, id))
            {
                return false;
            }
            var moduleId = DiaDeviceRepo.CreateUnknownDeviceId(id.Type, id.Id, rootDeviceId.Version,
                ((IModuleIdentification)id).ModuleId, DeviceCategory.FunctionalModule);
            return ElreViaDevRepo.GetDevice(moduleId) != null;
        }

        /// <summary>
        /// A module id whose type and id are those of the root device (the version is not compared).
        /// </summary>
        public bool IsRootDeviceModuleWithoutRepoCheck(IDeviceIdentification rootDeviceId, IDeviceIdentification id)
        {
            return rootDeviceId != null && id is IModuleIdentification && !(rootDeviceId is IModuleIdentification) &&
                   rootDeviceId.Type == id.Type &&
                   string.Equals(rootDeviceId.Id, id.Id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A device node (not a module) that the product line's repository knows as a controller.
        /// </summary>
        public bool IsControllerNode(IPSNode currentNode)
        {
            if (currentNode == null || !typeof(IDeviceObject).IsAssignableFrom(currentNode.ObjectType))
            {
                return false;
            }
            IDeviceIdentification id = DeviceObjectHelperInstance.GetDeviceId(currentNode);
            if (id == null || id is IModuleIdentification)
            {
                return false;
            }
            IDiaDeviceProperty property;
            return DiaDeviceRepo.GetDeviceProperty(id, out property) &&
                   property.Id.DeviceCategory == DeviceCategory.Controller;
        }
    }
}
