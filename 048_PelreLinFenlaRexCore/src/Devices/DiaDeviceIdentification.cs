/*
 * Holds the identity of a device (id, numeric type, version, product type, class, code and DDF
 * version) as a serializable object. Its values are set only by the constructors, by
 * Clone(version) or by subclasses. A device category is stored alongside: either it is given
 * explicitly, or Convert derives it from the product type. The DeviceCategory getter also derives
 * and caches the category on first read when the stored value is InvalidDevice. Equals and
 * GetHashCode cover every identity field and read the category through that getter. So an object
 * whose category is still InvalidDevice compares equal to one that stored the converted value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{BB72E770-FA11-456B-9539-0FDFDA7CA8EE}"), StorageVersion("1.0.0.1")]
    public class DiaDeviceIdentification : GenericObject2, IDiaDeviceIdentification
    {
        #region Member variables

        [DefaultSerialization("DeviceCategory"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.3")
        ]
        protected DeviceCategory _deviceCategory;

        #endregion

        #region Properties

        [DefaultSerialization("DeviceId"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public string Id { get; protected set; }

        [DefaultSerialization("DeviceType"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public int Type { get; protected set; }

    [DefaultSerialization("DeviceVersion"), DefaultDuplication(DuplicationMethod.Shallow),
     StorageVersion("1.0.0.1")
    ]
    public string Version { get; protected set; }

    [DefaultSerialization("ProductType"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public ProductType ProductType { get; protected set; }

        [DefaultSerialization("ProductClass"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public string ProductClass { get; protected set; }

        [DefaultSerialization("ProductCode"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public string ProductCode { get; protected set; }

        [DefaultSerialization("DDFVersion"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public string DDFVersion { get; protected set; }

        public DeviceCategory DeviceCategory
        {
            get
            {
                // Lazy fallback. An object loaded with ProductType.Vfd and an InvalidDevice
                // category returns Inverter and keeps it. With ProductType.None, or a product type
                // Convert does not list, InvalidDevice is returned and this check runs again on
                // the next read.
                if (_deviceCategory == DeviceCategory.InvalidDevice && ProductType != ProductType.None)
                {
                    _deviceCategory = Convert(ProductType);
                }

                return _deviceCategory;
            }
        }

        #endregion

        #region Public mehtods

        /// <summary>
        /// 设备类型需要兼容IDevice接口，又不能增加该字段。设备类型和产品类型进行转换
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        protected DeviceCategory Convert(ProductType productType)
        {
            // Any product type without a case below, including None, leaves the result at
            // InvalidDevice.
            var categoryType = DeviceCategory.InvalidDevice;
            switch (productType)
            {
                    //主机
                case ProductType.Plc:
                    categoryType = DeviceCategory.Controller;
                    break;
                    //总线
                case ProductType.ASDs:
                case ProductType.VJD_5000A:
                case ProductType.TD:
                    categoryType = DeviceCategory.SlaveDevice;
                    break;
                    //伺服驱动器
                case ProductType.Asd:
                    categoryType = DeviceCategory.Servo;
                    break;
                    //人机界面
                case ProductType.AS:
                case ProductType.DOP_INDUSTRIAL:
                case ProductType.OP320:
                case ProductType.TDv:
                    categoryType = DeviceCategory.OPP;
                    break;
                    //变频器
                case ProductType.Vfd:
                    categoryType = DeviceCategory.Inverter;
                    break;
                    //扩展模组
                case ProductType.NIO:
                    categoryType = DeviceCategory.NIODevice;
                    break;
                    //功能卡
                case ProductType.COMM_CARD:
                    categoryType = DeviceCategory.FunctionCard;
                    break;
            }

            return categoryType;
        }
        #endregion
        #region Constructor

        public DiaDeviceIdentification()
        {
        }

        /// <summary>
        /// Derives the category from productType, e.g. ProductType.TD yields SlaveDevice.
        /// </summary>
        public DiaDeviceIdentification(int type, string id, string version, ProductType productType, string productClass,
            string productCode, string ddfVersion)
        {
            Id = id;
            Type = type;
            Version = version;
            _deviceCategory = Convert(productType);
            ProductType = productType;
            ProductClass = productClass;
            ProductCode = productCode;
            DDFVersion = ddfVersion;
        }

        /// <summary>
        /// Takes the category as given, so it may differ from what Convert would return for
        /// productType. The getter returns this stored value unchanged unless it is InvalidDevice.
        /// </summary>
        public DiaDeviceIdentification(int type, string id, string version, DeviceCategory deviceCategory,
            ProductType productType, string productClass, string productCode, string ddfVersion)
        {
            Id = id;
            Type = type;
            Version = version;
            _deviceCategory = deviceCategory;
            ProductType = productType;
            ProductClass = productClass;
            ProductCode = productCode;
            DDFVersion = ddfVersion;
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Shallow copy via MemberwiseClone, so the runtime type is kept: cloning a
        /// DiaDeviceIdentificationEx yields one with the same ModuleId.
        /// </summary>
        public IDiaDeviceIdentification Clone()
        {
            return MemberwiseClone() as IDiaDeviceIdentification;
        }

        /// <summary>
        /// Copies every field and replaces only Version, giving an identity for another version
        /// without touching the original.
        /// </summary>
        public virtual IDiaDeviceIdentification Clone(string version)
        {
            var id = Clone() as DiaDeviceIdentification;
            id.Version = version;
            return id;
        }

        #endregion

        #region Override Methods

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            // Any object that is not this type or a subclass is unequal; the fields below are
            // compared one by one, with strings compared by value.
            var id = obj as DiaDeviceIdentification;

            if (id == null) return false;


            return id.Id == Id
                   && id.Type == Type
                   && id.Version == Version
                   //这里采用的是动态转换的类型，所以产品类型和设备类型不一定会相等。
                   && id.DeviceCategory == DeviceCategory
                   && id.DDFVersion == DDFVersion
                   && id.ProductClass == ProductClass
                   && id.ProductCode == ProductCode
                   && id.ProductType == ProductType;
        }

        public override int GetHashCode()
        {
            // Combines field hashes with XOR but skips any field whose hash equals the running
            // value, because XORing equal values would reset it to zero. For example, a running
            // hash of 6 and a Type hash of 6 leaves 6 rather than 0.
            int hash = Id.GetHashCode();
            if (hash != Type.GetHashCode())
                hash ^= Type.GetHashCode();
            if (hash != Version.GetHashCode())
                hash ^= Version.GetHashCode();
            if (hash != DeviceCategory.GetHashCode())
                hash ^= DeviceCategory.GetHashCode();
            if (hash != DDFVersion.GetHashCode())
                hash ^= DDFVersion.GetHashCode();
            if (hash != ProductClass.GetHashCode())
                hash ^= ProductClass.GetHashCode();
            if (hash != ProductCode.GetHashCode())
                hash ^= ProductCode.GetHashCode();
            if (hash != ProductType.GetHashCode())
                hash ^= ProductType.GetHashCode();

            return hash;
        }

        #endregion
    }
}
