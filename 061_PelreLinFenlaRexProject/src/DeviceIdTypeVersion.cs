namespace PelreLin.FenlaRex.Project
{
    using System;

    /// <summary>
    /// Class to encapsuls Device ID, Type and Version
    /// </summary>
    internal class DeviceIdTypeVersion
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// Encapsulates Device ID, Type and Version
        /// </summary>
        /// <param name="id">Device ID</param>
        /// <param name="type">Device Type</param>
        /// <param name="version">Device Version</param>
        internal DeviceIdTypeVersion(string id, int type, string version)
        {
            // No null checks. Equals compares _id and _version without null guards, so a null id
            // or version makes Equals throw, while GetHashCode tolerates null.
            _id = id;
            _type = type;
            _version = version;
        }

        #endregion


        #region Public properties

        /// <summary>
        /// Gets the device version.
        /// </summary>
        /// <value>The device version.</value>
        public string Version => _version;

        #endregion


        #region Public methods

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Exact type match, so an instance of a derived type never equals an instance of this
            // type.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            DeviceIdTypeVersion toCompare = (DeviceIdTypeVersion)obj;

            // The id is compared ignoring case, but type and version must match exactly.
            if (_id.Equals(toCompare._id, System.StringComparison.OrdinalIgnoreCase) &&
                _type.Equals(toCompare._type))
            {
                // The version is compared case-sensitively and culture-free, so "1.0" and "1.0.0"
                // count as different.
                return _version.Equals(toCompare._version);
            }

            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // The id is hashed ignoring case, as Equals compares it.
            int hash = _type.GetHashCode();
            if (_id != null)
            {
                hash ^= StringComparer.OrdinalIgnoreCase.GetHashCode(_id);
            }
            if (_version != null)
            {
                hash ^= _version.GetHashCode();
            }

            return hash;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// The device id
        /// </summary>
        private readonly string _id;

        /// <summary>
        /// The device type
        /// </summary>
        private readonly int _type;

        /// <summary>
        /// The device version
        /// </summary>
        private readonly string _version;

        #endregion
    }
}
