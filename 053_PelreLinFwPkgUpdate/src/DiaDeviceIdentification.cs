namespace PelreLin.FwPkg.Update
{
    using PelreLin.FwPkg.Update.Contract;

    /// <summary>
    /// Device dia identification.
    /// </summary>
    public class DiaDeviceIdentification : DeviceIdentification, IDiaDeviceIdentification
    {
        /// <summary>
        /// Gets product class id.
        /// </summary>
        /// <value>Product class Id.</value>
        public string ProductClass { get; } = string.Empty;

        /// <summary>
        /// Gets or sets product code.
        /// </summary>
        /// <value>Product code.</value>
        public string ProductCode { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Vendor Id.
        /// </summary>
        /// <value>Vendor Id.</value>
        public string VendorId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Revision Number.
        /// </summary>
        /// <value>Revision Number.</value>
        public string RevisionNo { get; set; } = string.Empty;

        /// <summary>
        /// Gets revision version.
        /// </summary>
        /// <value>Revision version.</value>
        public string DDFVersion { get; } = string.Empty;

        /// <summary>
        /// Gets product type.
        /// </summary>
        /// <value>Product type.</value>
        public ProductType ProductType { get; }

        /// <summary>
        /// Gets or sets device category.
        /// </summary>
        /// <value>Device category.</value>
        public string DeviceCategory { get; set; } = string.Empty;
    }
}
