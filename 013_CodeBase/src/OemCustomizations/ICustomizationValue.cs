namespace CodeBase.OemCustomizations
{
    /// <summary>
    /// A single customization entry that can override a setting identified by section and key.
    /// </summary>
    public interface ICustomizationValue
    {
        /// <summary>
        /// Check if this customization value matches to the given key. 
        /// </summary>
        /// <param name="section">a settings section</param>
        /// <param name="key">setting key</param>
        /// <returns>true when matches</returns>
        bool Match(string section, string key);

        /// <summary>
        /// Indicates whether this customization has a value for customized setting key. 
        /// </summary>
        /// <param name="section">a settings section</param>
        /// <param name="key">setting key</param>
        /// <returns>true when has value</returns>
        bool HasValue(string section, string key);

        /// <summary>
        /// Returns the setting value for customized key.
        /// </summary>
        /// <param name="section">a settings section</param>
        /// <param name="key">setting key</param>
        /// <returns>setting value</returns>
        object GetValue(string section, string key);
    }

    /// <summary>
    /// Provides an value according to Customization value interface.
    /// </summary>
    /// <param name="customValue">Customization entry</param>
    /// <param name="section">Section to verify</param>
    /// <param name="key">Key to verify</param>
    /// <param name="keyComplement">Key complement</param>
    /// <returns>Returns the expected value</returns>
    public delegate object ValueProvider(ICustomizationValue customValue, string section, string key, string keyComplement);
}
