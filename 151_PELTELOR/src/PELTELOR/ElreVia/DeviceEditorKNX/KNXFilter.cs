/*
 * Catalogue filter that can hide KNX device descriptions. When a KNX device is being offered
 * anywhere other than the repository manager, each device in the shared KNX buffer is checked. If
 * any of them resolves, through KNXNotification.GetPlcDevice, to the same top-level object as the
 * target stub, Match returns true and sets bDoNotShowDevice.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    [TypeGuid("{A47D5D0C-6BB4-4A16-B49C-0732843AD152}")]
    public class KNXFilter : IDeviceCatalogueFactory2
    {
        #region IDeviceCatalogueFactory Member

        /// <summary>
        /// The older interface overload always returns false and sets bDoNotShowDevice to true,
        /// with no checks.
        /// </summary>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = true;
            return false;
        }

        #endregion

        #region IDeviceCatalogueFactory2 Member

        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
        {

            // Non-KNX descriptions, and any request from the repository manager, skip straight to
            // the final false and false result.
            if (devdesc.DeviceIdentification.Type == KNXConstants.KNX_TYPE && context != AddDeviceContext.RepositoryManager)
            {
                if (KNXNotification._KnxBuffer != null && KNXNotification._KnxBuffer.DeviceGuids != null)
                {
                    foreach (Guid guid in KNXNotification._KnxBuffer.DeviceGuids)
                    {
                        // This compares the top-level ancestors of the target object and of each
                        // buffered KNX device. A single match ends the loop.
                        if (KNXNotification.GetPlcDevice(mos.ProjectHandle, mos.ObjectGuid) ==
                            KNXNotification.GetPlcDevice(mos.ProjectHandle, guid))
                        {
                            bDoNotShowDevice = true;
                            return true;
                        }
                    }
                }
            }
            bDoNotShowDevice = false;
            return false;
        }

        #endregion
    }
}
