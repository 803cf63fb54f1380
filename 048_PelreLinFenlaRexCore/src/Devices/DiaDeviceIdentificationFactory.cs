/*
 * Builds device identification objects, choosing the extended Ex type whenever a module id is
 * present. The overloads that take separate fields pass them straight to the matching
 * DiaDeviceIdentification or DiaDeviceIdentificationEx constructor, with or without a
 * DeviceCategory. The two overloads that take an existing IDeviceIdentification copy its Type, Id
 * and Version and add the category and product fields. They check whether the source is an
 * IModuleIdentification, so its ModuleId is kept instead of lost.
 */
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Components;
using IDeviceIdentification = PELTELOR.ElreVia.Core.Device.IDeviceIdentification;
using System;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}")]
    public class DiaDeviceIdentificationFactory : IDiaDeviceIdentificationFactory
    {
        public IDiaDeviceIdentification Create(int type, string id, string version, 
            ProductType productType, string productClass, string productCode, string ddfVersion)
        {

            return new DiaDeviceIdentification(type, id, version, productType, productClass, productCode, ddfVersion);
        }

        public IDiaDeviceIdentification Create(int type, string id, string version, DeviceCategory deviceCategory, 
            ProductType productType, string productClass, string productCode, string ddfVersion)
        {

            return new DiaDeviceIdentification(type, id, version, deviceCategory, productType, productClass, productCode, ddfVersion);
        }

        public IDiaDeviceIdentificationEx Create(int type, string id, string version, string moduleId,
            ProductType productType, string productClass, string productCode, string ddfVersion)
        {

            return new DiaDeviceIdentificationEx(type, id, version, moduleId, productType, productClass, productCode, ddfVersion);
        }

        public IDiaDeviceIdentificationEx Create(int type, string id, string version, string moduleId, DeviceCategory deviceCategory,
            ProductType productType, string productClass, string productCode, string ddfVersion)
        {

            return new DiaDeviceIdentificationEx(type, id, version, moduleId, deviceCategory, productType, productClass, productCode, ddfVersion);
        }

        public IDiaDeviceIdentification Create(IDeviceIdentification id, DeviceCategory deviceCategory)
        {
            // Fills the product data with ProductType.None and empty strings for class, code and
            // ddf version.
            return Create(id, deviceCategory, ProductType.None, string.Empty, string.Empty, string.Empty);
        }

        public IDiaDeviceIdentification Create(IDeviceIdentification id, DeviceCategory deviceCategory, ProductType productType, string productClass, string productCode, string ddfVersion)
        {
            // A module identification keeps its ModuleId only by taking the Ex branch; any other
            // identification becomes a plain DiaDeviceIdentification.
            if (id is PELTELOR.ElreVia.Core.Device.IModuleIdentification)
            {
                return new DiaDeviceIdentificationEx(id.Type, id.Id, id.Version, (id as PELTELOR.ElreVia.Core.Device.IModuleIdentification).ModuleId, deviceCategory, productType,
                    productClass, productCode, ddfVersion);
            }
            return new DiaDeviceIdentification(id.Type, id.Id, id.Version, deviceCategory, productType,
                productClass, productCode, ddfVersion);
        }
    }
}
