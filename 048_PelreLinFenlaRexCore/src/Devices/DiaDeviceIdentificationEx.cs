/*
 * Extends the device identity with a module id, set once by either constructor, that takes part in
 * equality and hashing on top of every base field.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{798C9ED6-7F49-49CD-8CD9-DCA86D6FF02A}"), StorageVersion("1.0.0.3")]
    public class DiaDeviceIdentificationEx : DiaDeviceIdentification, IDiaDeviceIdentificationEx
    {
        #region Properties

        [DefaultSerialization("ModuleId"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.3")
        ]
        public string ModuleId { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Lets the base class derive the category from productType, unlike the overload below that
        /// takes the category explicitly.
        /// </summary>
        public DiaDeviceIdentificationEx(int type, string id, string version, string moduleId, ProductType productType,
            string productClass, string productCode, string ddfVersion)
            : base(type, id, version, productType, productClass, productCode, ddfVersion)
        {
            ModuleId = moduleId;
        }

        public DiaDeviceIdentificationEx(int type, string id, string version, string moduleId,
            DeviceCategory deviceCategory, ProductType productType, string productClass, string productCode,
            string ddfVersion)
            : base(type, id, version, deviceCategory, productType, productClass, productCode, ddfVersion)
        {
            ModuleId = moduleId;
        }

        #endregion

        #region Override Methods

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            // Only another DiaDeviceIdentificationEx can be equal; a plain DiaDeviceIdentification
            // with the same base fields is not.
            var id = obj as DiaDeviceIdentificationEx;

            if (id == null) return false;

            return id.ModuleId == ModuleId && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Starts from the module id hash and XORs in the base hash unless the two are equal,
            // which would cancel to zero.
            int hash = ModuleId.GetHashCode();

            if (base.GetHashCode() != ModuleId.GetHashCode())
                hash ^= base.GetHashCode();

            return hash;
        }

        #endregion
    }
}
