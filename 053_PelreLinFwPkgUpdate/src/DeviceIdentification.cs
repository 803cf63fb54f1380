namespace PelreLin.FwPkg.Update
{
    using PelreLin.FwPkg.Update.Contract;

    /// <summary>
    /// Device identification.
    /// </summary>
    public class DeviceIdentification : IDeviceIdentification
    {
        /// <summary>
        /// Gets or sets type.
        /// </summary>
        /// <value>Type.</value>
        public int Type { get; set; }

        /// <summary>
        /// Gets or sets id.
        /// </summary>
        /// <value>Id.</value>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets version.
        /// </summary>
        /// <value>Version.</value>
        public string Version { get; set; } = Constants.DEFAULT_VERSION;

        /// <summary>
        /// Gets or sets RequiredFWVersion.
        /// </summary>
        /// <value>RequiredFWVersion.</value>
        public string RequiredFWVersion { get; set; } = Constants.DEFAULT_VERSION;
    }
}
