/*
 * Extends the base ELREVIA device identification with read-only product type, class, code, DDF
 * version and category, plus typed cloning.
 */
using System;

using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Device identification extended with product information.
    /// </summary>
    public interface IDiaDeviceIdentification : IDeviceIdentification, ICloneable
    {
        #region interface properties
        /// <summary>
        /// ProductType is a Flags enum, so one value can combine several product bits.
        /// </summary>
        ProductType ProductType { get; }
        string ProductClass { get; }
        string ProductCode { get; }
        string DDFVersion { get; }
        DeviceCategory DeviceCategory { get; }
        #endregion

        #region interface methods
        IDiaDeviceIdentification Clone();
        /// <summary>
        /// This overload takes a version string. Both overloads return the typed interface instead
        /// of ICloneable's object.
        /// </summary>
        IDiaDeviceIdentification Clone(string version);
        #endregion
    }
}
