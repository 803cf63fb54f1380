/*
 * Claims any device whose repository property has category IODevice, answering MatchCode.Device
 * for it and Unknown otherwise, including when the repository holds no property for the id. Its
 * add and remove checks accept every request and write nothing to the validation result, so
 * claiming a device here puts no add or remove limits on it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{162B6755-AD4C-46FA-AEF7-91930DFC0572}")]
    internal class IODeviceValidator : IBeforeAddValidator, IValidator, IBeforeRemoveValidator
    {
        protected IDiaDeviceManager DeviceMgr
        {
            get { return APEnvironment.DeviceMgr; }
        }

        /// <summary>
        /// The category test is reached only when the property lookup succeeds, so an unknown id
        /// never reads a property.
        /// </summary>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaDeviceProperty property;
            if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(id, out property)
                && property.Id.DeviceCategory == DeviceCategory.IODevice)
            {
                return MatchCode.Device;
            }
            return MatchCode.Unknown;
        }

        public bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result)
        {
            return true;
        }

        public bool ValidateBeforeRemove(IPSNode node, IValidationResult result)
        {
            return true;
        }
    }
}
