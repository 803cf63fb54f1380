/*
 * Stores a device identification as serializable fields: type, id, version, module id, product
 * class, product code and DDFVersion. ConvertFrom copies these fields from a live identification
 * and returns this object. ConvertTo looks up the product type in the device repository and builds
 * a new identification through the factory, using the overload that takes a module id when one is
 * stored. Both methods catch any exception and return null instead.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Application;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{B3C243DF-EAFA-4D13-9364-7AAA542C87D0}")]
    class DeviceIdentificationArchive : GenericObject2, IDeviceIdentificationArchive
    {
        public DeviceIdentificationArchive() { }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Id
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Type")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public int Type
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Version")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Version
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ProductClass")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string ProductClass
        {
            get;set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ProductCode")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string ProductCode
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("DDFVersion")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string DDFVersion
        {
            get;set;
        }

        [StorageVersion("1.0.0.3")]
        [DefaultSerialization("ModuleId")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string ModuleId
        {
            get; set;
        }

        public IDeviceIdentificationArchive ConvertFrom(IDiaDeviceIdentification deviceId)
        {
            // On any exception, such as a null deviceId, the method returns null, and fields set
            // before the failure stay set on this object.
            try
            {
                Type = deviceId.Type;
                Id = deviceId.Id;
                Version = deviceId.Version;
                // Only module identifications carry a ModuleId. Other identifications set it to
                // null, which also clears a value left by an earlier call.
                if (deviceId is IModuleIdentification)
                {
                    ModuleId = (deviceId as IModuleIdentification).ModuleId;
                }
                else
                {
                    ModuleId = (null);
                }
                ProductClass = deviceId.ProductClass;
                ProductCode = deviceId.ProductCode;
                DDFVersion = deviceId.DDFVersion;
            }
            catch
            {
                return null;
            }

            return this;
        }

        public IDiaDeviceIdentification ConvertTo()
        {
            try
            {
                // Stays Unknown when the repository has no matching property.
                var productType = ProductType.Unknown;

                IDiaDeviceProperty deviceProperty;
                // The lookup uses all four key fields, including ModuleId.
                if (APEnvironment.DiaDeviceRepo
                    .GetDeviceProperty(Type, Id,
                    Version, ModuleId, out deviceProperty))
                {
                    productType = deviceProperty.Id.ProductType;
                }

                var factory = new DiaDeviceIdentificationFactory();
                // Null and empty ModuleId both choose the overload without a module id.
                if (string.IsNullOrEmpty(ModuleId))
                {
                    return factory.Create(Type, Id, Version,
                    productType, ProductClass, ProductCode, DDFVersion);
                }
                else
                {
                    return factory.Create(Type, Id, Version, ModuleId,
                        productType, ProductClass, ProductCode, DDFVersion);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Each read calls the factory's Create again.
        /// </summary>
        protected IDiaDeviceManager DeviceMgr => APEnvironment.DeviceMgrFactory.Create();
    }
}
