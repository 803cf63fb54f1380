namespace PelreLin.FenlaRex.Project
{
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Represents an entry of the device description
    /// </summary>
    internal class DeviceDescriptionEntry
    {
        /// <summary>
        /// Device description
        /// </summary>
        private IDeviceDescription _deviceDescription;

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="deviceDescription">Device description</param>
        public DeviceDescriptionEntry(IDeviceDescription deviceDescription)
        {
            // Stored as given. A null description only fails later, in ToString.
            _deviceDescription = deviceDescription;
        }

        #region Public properties

        /// <summary>
        /// Gets the device description
        /// </summary>
        /// <value>The device description.</value>
        public IDeviceDescription DeviceDescription
        {
            // The same instance that was passed in. It is not copied.
            get { return _deviceDescription; }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The list text is just the device name. Two devices with the same name look identical
            // in a list even though their descriptions differ.
            return ($"{_deviceDescription.DeviceInfo.Name}");
        }

        #endregion
    }
}
