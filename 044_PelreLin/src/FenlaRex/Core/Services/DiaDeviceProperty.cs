/*
 * Describes one device by combining three sources. Descriptive text comes from the ELREVIA device
 * description, which is fetched lazily through APEnvironment. Any value set on this object
 * overrides that text. Series-level data such as fieldbus types, ports and rack placement comes
 * from a shared-property object, which many devices can reference. The clone methods copy the
 * object shallowly and then swap in a new device id. They clear the cached description so that the
 * next read fetches the one matching the new id.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// Per-device view over ELREVIA device data; the shared series properties come from
    /// _sharedProperty, and the own fields override values read from the device description.
    /// </summary>
    internal class DiaDeviceProperty : DiaPropertyBase, IDiaDeviceProperty, IDiaSharedDeviceProperty
    {
        public IDiaDeviceIdentification Id
        {
            get
            {
                return DeviceId;
            }
        }

        private string _productName;
        public string ProductName
        {
            get { return this._productName; }
            set { this._productName = value; }
        }

        /// <summary>
        /// ProductName is used only when no description can be fetched. Once a description exists,
        /// its DeviceInfo.Name always wins, even if ProductName was set.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (DeviceDescription != null)
                {
                    return DeviceDescription.DeviceInfo.Name;
                }
                return this._productName;
            }
        }

        /// <summary>
        /// Public and filled from outside this class. The clone methods copy the reference, so a
        /// clone and its source read and write the same dictionary.
        /// </summary>
        public Dictionary<FBusType, IDeviceIdentification> DefaultDeviceMap = new Dictionary<FBusType, IDeviceIdentification>();
        private IDiaDeviceAppearanceInfo _appearanceInfo;

        private string _defaultInstanceName;
        /// <summary>
        /// The lookup order is: an explicitly set value; then a non-empty
        /// IDeviceInfo2.DefaultInstanceName; then DeviceInfo.Name; then null when no description
        /// exists. For example, with no override and an IDeviceInfo2.DefaultInstanceName of "", the
        /// getter falls through to DeviceInfo.Name.
        /// </summary>
        public string DefaultInstanceName
        {
            get
            {
                if (_defaultInstanceName != null)
                {
                    return _defaultInstanceName;
                }
                var deviceInfo = DeviceDescription?.DeviceInfo;
                var deviceInfo2 = deviceInfo as IDeviceInfo2;
                if (deviceInfo2 != null && !string.IsNullOrEmpty(deviceInfo2.DefaultInstanceName))
                {
                    return deviceInfo2.DefaultInstanceName;
                }
                return DeviceDescription?.DeviceInfo.Name;
            }
            set { this._defaultInstanceName = value; }
        }

        private string _vendorName;
        /// <summary>
        /// Setting this to null returns it to the description's vendor. Setting it to "" keeps the
        /// override, because the check is for null, not for empty.
        /// </summary>
        public string VendorName
        {
            get
            {
                if (_vendorName != null)
                {
                    return _vendorName;
                }
                return DeviceDescription?.DeviceInfo.Vendor;
            }
            set { this._vendorName = value; }
        }

        private string _description;
        /// <summary>
        /// Follows the same override rule as VendorName: only null falls back to
        /// DeviceInfo.Description.
        /// </summary>
        public string Description
        {
            get
            {
                if (_description != null)
                {
                    return _description;
                }
                return DeviceDescription?.DeviceInfo.Description;
            }
            set { this._description = value; }
        }

        private readonly IDiaSharedDeviceProperty _sharedProperty;
        /// <summary>
        /// A device with no fetchable description is always hidden from the catalogue.
        /// </summary>
        public bool HideInCatalogue
        {
            get
            {
                if (DeviceDescription == null)
                {
                    return true;
                }
                return DeviceDescription.HideInCatalogue;
            }
        }

        /// <summary>
        /// Gives this device its own new DiaSharedDeviceProperty. That object starts with an empty
        /// series, RackPosition.None and no fieldbus types, so IsSupportedFieldbus returns false
        /// for every type.
        /// </summary>
        public DiaDeviceProperty(IDiaDeviceIdentification id)
            : base(id, string.Empty)
        {
            this._sharedProperty = new DiaSharedDeviceProperty();
        }

        /// <summary>
        /// Shares the given instance, so every device built with it sees the same series data. The
        /// argument is not checked for null; a null here makes each shared-property read throw.
        /// </summary>
        public DiaDeviceProperty(IDiaDeviceIdentification id, IDiaSharedDeviceProperty sharedProperty)
            : base(id, string.Empty)
        {
            this._sharedProperty = sharedProperty;
        }

        private IDeviceDescription _deviceDescription = null;
        /// <summary>
        /// The repository is queried only while the cache is null. If GetDevice returns null, the
        /// query runs again on every read until a description is found or one is assigned.
        /// </summary>
        public IDeviceDescription DeviceDescription
        {
            get
            {
                if (_deviceDescription == null)
                {
                    _deviceDescription = APEnvironment.ElreViaDevRepo.GetDevice(DeviceId);
                }
                return _deviceDescription;
            }
            set
            {
                _deviceDescription = value;
            }
        }
        public bool IsInstalled { get; set; }
        public IDiaSharedDeviceProperty Shared
        {
            get
            {
                return this._sharedProperty;
            }
        }

        public DiaDeviceProperty CloneWithVersion(string version)
        {
            // MemberwiseClone is shallow: the clone shares _sharedProperty and DefaultDeviceMap;
            // the cached description is dropped so it is looked up again for the new version.
            DiaDeviceProperty diaDeviceProperty = this.MemberwiseClone() as DiaDeviceProperty;
            diaDeviceProperty.DeviceId = this.DeviceId.Clone(version);
            diaDeviceProperty._deviceDescription = null;

            return diaDeviceProperty;
        }

        /// <summary>
        /// The new id takes its type, id and version from srcDeviceId. It keeps this device's
        /// product type, class, code and DDF version. For example, a clone made from a device id of
        /// version "2.0" gets version "2.0" but keeps the original product code.
        /// </summary>
        public DiaDeviceProperty CloneWithDevice(IDeviceIdentification srcDeviceId)
        {
            DiaDeviceProperty diaDeviceProperty = this.MemberwiseClone() as DiaDeviceProperty;
            diaDeviceProperty.DeviceId = this.DiaIdFactory.Create(
                srcDeviceId.Type, srcDeviceId.Id, srcDeviceId.Version, this.DeviceId.ProductType,
                this.DeviceId.ProductClass, this.DeviceId.ProductCode, this.DeviceId.DDFVersion);
            diaDeviceProperty._deviceDescription = null;

            return diaDeviceProperty;
        }

        public IList<FBusType> GetFieldbusTypeList()
        {
            return this._sharedProperty.GetFieldbusTypeList();
        }

        public bool IsSupportedFieldbus(FBusType fieldbusType)
        {
            return this._sharedProperty.IsSupportedFieldbus(fieldbusType);
        }

        /// <summary>
        /// Returns null when no default device is registered for the fieldbus type.
        /// </summary>
        public IDeviceIdentification GetDefaultDevice(FBusType fieldbusType)
        {
            if (this.DefaultDeviceMap.TryGetValue(fieldbusType, out IDeviceIdentification deviceId))
            {
                return deviceId;
            }
            return null;
        }

        /// <summary>
        /// Asks ComponentManager for a new factory instance on each access, rather than caching
        /// one.
        /// </summary>
        private IDiaDeviceIdentificationFactory DiaIdFactory
        {
            get
            {
                IDiaDeviceIdentificationFactory diaDeviceIdentificationFactory = ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(TypeGuidConstants.GUID_DEVICE_ID_FACTORY_TYPEGUID);
                return diaDeviceIdentificationFactory;
            }
        }

        #region Shared Property
        public string Series
        {
            get
            {
                return this._sharedProperty.Series;
            }
        }
        public ProductType ProductType
        {
            get
            {
                return this._sharedProperty.ProductType;
            }
        }
        public string ProdSeries
        {
            get
            {
                return this._sharedProperty.ProdSeries;
            }
        }
        public ProductConfigType ConfigType
        {
            get
            {
                return this._sharedProperty.ConfigType;
            }
        }
        public RackPosition RackPosition
        {
            get
            {
                return this._sharedProperty.RackPosition;
            }
        }
        public int RackType
        {
            get
            {
                return this._sharedProperty.RackType;
            }
        }
        public bool DynamicFormat
        {
            get
            {
                return this._sharedProperty.DynamicFormat;
            }
        }
        public IDiaProductCategory Category
        {
            get
            {
                return this._sharedProperty.Category;
            }
        }
        public List<IPort> PortList
        {
            get
            {
                return this._sharedProperty.PortList;
            }
        }
        /// <summary>
        /// A value set on this device takes precedence. Setting it back to null makes the getter
        /// fall back to the shared series appearance.
        /// </summary>
        public IDiaDeviceAppearanceInfo AppearanceInfo
        {
            get
            {
                if (this._appearanceInfo == null)
                {
                    return this._sharedProperty.AppearanceInfo;
                }
                return this._appearanceInfo;
            }
            set
            {
                this._appearanceInfo = value;
            }
        }
        public IDiaValidateInfo ValidateInfo
        {
            get
            {
                return this._sharedProperty.ValidateInfo;
            }
        }
        public bool SupportFunctionCards
        {
            get
            {
                return this._sharedProperty.SupportFunctionCards;
            }
        }
        public int FunctionCardSlotsCount
        {
            get
            {
                return this._sharedProperty.FunctionCardSlotsCount;
            }
        }
        public IDiaDeviceNodeInfo NodeInfo
        {
            get
            {
                return this._sharedProperty.NodeInfo;
            }
        }
        #endregion
    }
}
