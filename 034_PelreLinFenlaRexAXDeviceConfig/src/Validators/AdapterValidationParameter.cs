namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    /// <summary>
    /// Identification values of an EIP adapter used for validation.
    /// </summary>
    public class AdapterValidationParameter
    {
        /// <summary>
        /// Vendor ID.
        /// </summary>
        public string VendorId { get; set; }

        /// <summary>
        /// Product code.
        /// </summary>
        public string ProductCode { get; set; }
    }
}
