namespace CodeBase.Extensions
{
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// Contains the extensions of <see cref="IOEMCustomization"/>.
    /// </summary>
    public static class OemCustomizationExtension
    {
        /// <summary>
        /// Gets the current value of the Boolean OEM setting in the specified section and key. <para/>
        /// If the OEM settings is not contained, returns the default value.
        /// </summary>
        /// <param name="oemCustomization">The <see cref="IOEMCustomization"/>. </param>
        /// <param name="section">The section string. </param>
        /// <param name="key">The key string. </param>
        /// <param name="defaultValue">The default value. </param>
        /// <returns>The value of the specified Booelan OEM settings. </returns>
        public static bool GetBoolValue(this IOEMCustomization oemCustomization, string section, string key, bool defaultValue)
        {
            // HasValue is checked first so a missing entry falls back to the default instead of
            // calling GetValue.
            if (oemCustomization.HasValue(section, key))
            {
                var value = oemCustomization.GetValue(section, key);
                // A stored value of any other type, such as a string, is ignored and the default
                // is returned.
                if (value is bool)
                {
                    return (bool)value;
                }
            }

            return defaultValue;
        }
    }
}
