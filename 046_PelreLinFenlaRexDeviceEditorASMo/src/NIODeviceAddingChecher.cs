using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    /// <summary>
    /// Defines the <see cref="NIODeviceAddingChecher" />
    /// </summary>
    [TypeGuid("{9C23F1D4-C500-409F-8BB0-26BC33F8AB1B}")]
    public class NIODeviceAddingChecher : IDeviceAddingChecker
    {
        #region meta

        /// <summary>
        /// 返回标签等级。IGetMatch;
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public MatchCode GetMatch(IEnumerable<IDeviceIdentification> ids)
        {
            // A null list matches nothing, so this checker's CheckBeforeAdd is then never called
            // by the watcher.
            if (ids == null)
            {
                return MatchCode.Unknown;
            }

            foreach (var id in ids)
            {
                if (IsNIODevice(id))

                {
                    // A single NIO device in the batch is enough for this checker to take part;
                    // the rest are counted later.
                    return MatchCode.Device;
                }
            }

            return MatchCode.Unknown;
        }

        /// <summary>
        /// Check before device is added to the project
        /// </summary>
        /// <param name="devices">The device identifications].</param>
        /// <param name="parentNode">The parent node</param>
        /// <param name="result">The validation result</param>
        /// <returns>true, accept; false, deined. if false, the object would be removed from project.</returns>
        public bool CheckBeforeAdd(IEnumerable<IDeviceIdentification> devices, IPSNode parentNode, IValidationResult result)
        {
            if (devices == null || parentNode == null || result == null)
            {
                // Missing input is accepted rather than refused, so additions are never blocked
                // when there isn't enough context.
                return true;
            }

            /* 第一步：得到当前插入节点中有多少个NIO节点；*/
            int addingNIONumber = 0;
            foreach (var id in devices)
            {
                if (IsNIODevice(id))
                {
                    addingNIONumber++;
                }
            }

            /* 第二步：得到Master已经存在的节点；DIAP-6728: MS not updated its number when deleting CANopen device */
            int existedNIONumber = 0;
            // Children that already sit under the parent are recounted on every call, so deleted
            // devices drop out of the count instead of a stored number going stale.
            foreach (var child in PSHelper.GetChildren(parentNode.ProjectHandle, parentNode.ObjectGuid))
            {
                var obj = DeviceObjectHelper.GetDeviceObject(child.ObjectGuid, child.ProjectHandle) as IDeviceObject5;
                if (obj != null && IsNIODevice(obj.DeviceIdentificationNoSimulation))
                {
                    existedNIONumber++;
                }
            }

            // Existing and incoming devices are checked together; for example, 3 existing and 2
            // pasted gives 5 and the whole batch is refused.
            if (existedNIONumber + addingNIONumber > 4)
            {
                // The limit 4 is passed in as a format argument and has to match the literal used
                // in the comparison and in FENLARIAValidator.
                string str = string.Format(CultureInfo.CurrentCulture, Resource.MAX_NUMBER, 4);
                result.AddMessage(APEnvironment.MessageFactory.Create(PELTELOR.ElreVia.Core.Messages.Severity.Error, str, parentNode.ObjectGuid));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断是否为NIO设备。Checks whether the device is a NIO device.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected bool IsNIODevice(IDeviceIdentification id)
        {
            IDiaDeviceProperty prop;
            // Any id the repository can't resolve counts as non-NIO.
            if (DiaDeviceRepo.GetDeviceProperty(id, out prop) && prop.Id.DeviceCategory == DeviceCategory.NIODevice)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region service provider

        /// <summary>
        /// Gets or sets project structure helper.
        /// </summary>
        protected virtual IProjectStructureHelper PSHelper => APEnvironment.PSHelper;

        /// <summary>
        /// Gets or sets dia device repo.
        /// </summary>
        protected virtual IDiaDeviceRepository2 DiaDeviceRepo => APEnvironment.DiaDeviceRepo;

        /// <summary>
        /// Gets or sets device type helper.
        /// </summary>
        protected virtual IDeviceTypeHelper DeviceTypeHelper => APEnvironment.DeviceTypeHelper;

        /// <summary>
        /// Gets or sets device object helper.
        /// </summary>
        protected virtual IDeviceObjectHelper DeviceObjectHelper => APEnvironment.DeviceObjectHelper;

        #endregion
    }
}
