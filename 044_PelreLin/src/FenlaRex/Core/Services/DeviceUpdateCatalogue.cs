/*
 * Filters the device catalogue when an existing device is being replaced (the InsertForUpdate
 * context). A candidate is hidden when the compatibility validators report any message for it,
 * when the node cannot be found, or when it is an old EtherCAT version while the display-all
 * checkbox is off. Otherwise Match returns false and the candidate is left unhandled.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{709F40BA-F32D-4B3B-9CFF-1C9DE83EC0DF}")]
    internal class DeviceUpdateCatalogue : IDeviceCatalogueFactory2, IDeviceCatalogueFactory
    {
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
        {
            bDoNotShowDevice = false;

            return context == AddDeviceContext.InsertForUpdate && FilterUpdateDevice(mos, devdesc, out bDoNotShowDevice);
        }

        /// <summary>
        /// This older overload never matches and never hides a device.
        /// </summary>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;
            return false;
        }

        private bool FilterUpdateDevice(IMetaObjectStub mos, IDeviceDescription devdesc, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;

            // CanUpdateDevice returning false, including when the node is not in the project,
            // hides the candidate.
            if (!CanUpdateDevice(mos.ProjectHandle, devdesc.DeviceIdentification, mos.ObjectGuid))
            {
                bDoNotShowDevice = true;
                return true;
            }

            if (!Utility.IsDevRepoControlDisplayAllCheckBoxChecked())
            {
                IDeviceCollection list = APEnvironment.ElreViaDevRepo.GetAllDevices();
                if (APEnvironment.DeviceTypeHelper.IsOldVersionECATDevice(list, devdesc.DeviceIdentification))
                {
                    bDoNotShowDevice = true;
                    return true;
                }
            }

            return false;
        }

        private bool CanUpdateDevice(int projectHandle, IDeviceIdentification deviceId, Guid objGuid)
        {
            var node = APEnvironment.PSHelper.FindNode(objGuid, projectHandle);
            if (node == null)
                return false;
            if (node.ParentNode == null) //not a slave
            {
                return Validate(node, deviceId);
            }

            // For a child node with no current device ID or no adapter property, the update is
            // allowed without running the validators.
            IDeviceIdentification currentDeviceId = APEnvironment.DeviceObjectHelper.GetDeviceId(projectHandle, objGuid);
            IDiaFieldbusAdapterProperty adapterProperty;

            if (currentDeviceId == null || !APEnvironment.DiaDeviceRepo.GetAdapterProperty(currentDeviceId, false, out adapterProperty))
            {
                return true;
            }

            return Validate(node, deviceId);
        }
        private bool Validate(IPSNode currentNode, IDeviceIdentification deviceId)
        {
            // Validators are chosen by the current node's device ID. All of them write into one
            // shared result, and any message at all marks the candidate incompatible.
            ValidationResult validationResult = new ValidationResult();
            foreach (ICompatibleDeviceValidator validator in APEnvironment.ValidatorFactory.GetDescendValidators<ICompatibleDeviceValidator>(APEnvironment.DeviceObjectHelper.GetDeviceId(currentNode)))
            {
                validator.IsCompatibleDevice(currentNode, deviceId, validationResult);
            }

            return validationResult.Messages.Count <= 0;
        }
    }
}
