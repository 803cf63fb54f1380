/*
 * Builds the device update for a fieldbus adapter under a parent update, after checking whether
 * the parent already holds as many devices of this kind as its connector allows.
 * CreateAdapterDeviceUpdate calls ExceedMaxDevices, which resolves both device descriptions, finds
 * the interface they share and passes the work to CheckDeviceCount. When the limit is reached, the
 * factory is called with a null device id instead of the adapter's id. Otherwise the new update
 * gets its flags from SetAdapterUpdateFlags, which compares the identified device with the
 * expected adapter.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.Core.Interface;
using System.Linq;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
    public class AdapterTypeHandler
    {
        public AdapterTypeHandler(ExpectedDeviceTypeHandler.Utility util)
        {
            Util = util;
        }
        public AdapterTypeHandler() { }

        public virtual IDeviceUpdate CreateAdapterDeviceUpdate(ProcessInterface.IDeviceUpdateRequestParameter param, IDeviceIdentification id, IDiaFieldbusAdapterProperty expectedAdapter)
        {
            var adapterDeviceId = expectedAdapter.Id;
            if (ExceedMaxDevices(param, adapterDeviceId, param.ParentDeviceUpdate))
            {
                // Limit reached: an update is still created for this node, but with a null device
                // id rather than the expected adapter's id.
                return param.DeviceUpdateFactory.Create(param.ParentDeviceUpdate, param.CurrentNode, null);
            }

            IDeviceUpdate newDeviceUpdate = param.DeviceUpdateFactory.Create(param.ParentDeviceUpdate, param.CurrentNode, adapterDeviceId);
            SetAdapterUpdateFlags(param, id, newDeviceUpdate, expectedAdapter);

            return newDeviceUpdate;
        }

        protected static void SetAdapterUpdateFlags(ProcessInterface.IDeviceUpdateRequestParameter param, IDeviceIdentification id, IDeviceUpdate deviceUpdate, IDiaFieldbusAdapterProperty expectedAdapter)
        {
            // UpdateVersion is the default and stays when the identified device differs from the
            // expected adapter. A match lowers it to UpdateParameter. Client and Bus roles raise
            // it back to UpdateVersion when the device's version is not compatible with the
            // update's TargetCompatibleVersion, which is read from the update the factory just
            // created.
            var updateFlags = DeviceUpdateFlags.UpdateVersion;
            if (param.CommonServiceProvider.DeviceTypeHelperInstance.IsSameDevice(id, expectedAdapter.Id))
            {
                updateFlags = DeviceUpdateFlags.UpdateParameter;
                if ((expectedAdapter.NodeRole == FieldbusNodeRole.Client ||
                        expectedAdapter.NodeRole == FieldbusNodeRole.Bus)
                    && !id.Version.IsCompatibleVersion(deviceUpdate.TargetCompatibleVersion))
                {
                    updateFlags = DeviceUpdateFlags.UpdateVersion;
                }
            }
            deviceUpdate.SetUpdateFlags(updateFlags);
        }

        protected bool ExceedMaxDevices(ProcessInterface.IDeviceUpdateRequestParameter param, IDeviceIdentification newDeviceId, IDeviceUpdate parentDeviceUpdate)
        {
            // With no new device chosen for the parent there is nothing to count against, so the
            // limit is treated as not reached. Every later failed lookup in this method returns
            // the same lenient false.
            if (parentDeviceUpdate?.NewDeviceId == null)
            {
                return false;
            }

            // 母設備的 DeviceDescription
            IDeviceDescription newDeviceDesc = param.CommonServiceProvider.ElreViaDevRepo.GetDevice(newDeviceId);
            IDeviceDescription newParentDeviceDesc = param.CommonServiceProvider.ElreViaDevRepo.GetDevice(parentDeviceUpdate.NewDeviceId);
            if (newDeviceDesc == null || newParentDeviceDesc == null)
            {
                return false;
            }

            // 不是 Device 的話返回
            var newDevConnector = param.CommonServiceProvider.DeviceTypeHelperInstance.GetConnectors(newDeviceDesc, PELTELOR.ElreVia.DeviceObject.ConnectorRole.Child).FirstOrDefault();
            if (newDevConnector == null)
            {
                return false;
            }

            // 取得新設備的介面名稱
            if (!param.CommonServiceProvider.DeviceTypeHelperInstance.TryGetMatchInterface(newParentDeviceDesc.Connectors, newDeviceDesc.Connectors, out var interfaceName))
            {
                return false;
            }

            return CheckDeviceCount(param, newDeviceId, parentDeviceUpdate.SubdeviceUpdateList, newParentDeviceDesc, interfaceName);
        }

        protected virtual bool CheckDeviceCount(ProcessInterface.IDeviceUpdateRequestParameter param, IDeviceIdentification newDeviceId, System.Collections.Generic.IList<IDeviceUpdate> subdeviceUpdateList, PELTELOR.ElreVia.DeviceObject.IDeviceDescription newParentDeviceDesc, string interfaceName)
        {
            // The limit comes from the parent's connector with role Parent on the matched
            // interface; without such a connector no limit applies.
            var newParentDevConnector = param.CommonServiceProvider.DeviceTypeHelperInstance.GetConnector(newParentDeviceDesc, PELTELOR.ElreVia.DeviceObject.ConnectorRole.Parent, interfaceName);
            if (newParentDevConnector == null)
            {
                return false;
            }

            // 取得配置上限
            var maxDevice = param.CommonServiceProvider.DeviceTypeHelperInstance.GetMaxDevices(newParentDevConnector);
            var configDataMax = Util.ConfigDataSharer.GetMaxVal(param.ControllerId, newParentDeviceDesc, newParentDevConnector as PELTELOR.ElreVia.DeviceObject.IConnector7);
            // A value of -1 from the shared config data means no per-controller override, so the
            // connector's own maximum stays in force.
            if (configDataMax != -1)
            {
                maxDevice = configDataMax;
            }

            // 計算母設備已連接同類設備數量
            int sameSubDevCount = subdeviceUpdateList.Count(deviceUpdate =>
            {
                // Counts the sibling updates whose new device is the same as the one being added.
                // The method returns true only when the maximum is not negative and this count has
                // reached it. For example, with a maximum of 2 and two matching siblings, 2 >= 2
                // gives true and a third is refused.
                return param.CommonServiceProvider.DeviceTypeHelperInstance.IsSameDevice(deviceUpdate.NewDeviceId, newDeviceId);
            });

            // count >= max: 超過上限
            return maxDevice >= 0 && sameSubDevCount >= maxDevice;
        }

        /// <summary>
        /// Set only through the argument constructor; CheckDeviceCount reads the per-controller
        /// maximum through its ConfigDataSharer.
        /// </summary>
        public ExpectedDeviceTypeHandler.Utility Util { get; }
    }
}
