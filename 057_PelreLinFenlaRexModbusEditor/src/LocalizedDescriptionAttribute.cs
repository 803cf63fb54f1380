/*
 * Lets a description attribute show text looked up from a resource file instead of a fixed string.
 * The attribute keeps a resource key and builds a resource manager for the given type, then looks
 * the key up each time Description is read.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Globalization;

namespace PelreLin.FenlaRex.ModbusEditor
{
    /// <summary>
    /// Display localized item description in PropertyGrid
    /// using the original <see cref="DescriptionAttribute"/>
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private ResourceManager _resourceManager = null;
        private string _resourceKey = null;

        /// <summary>
        /// Static, so setting it switches lookups to the invariant culture for every instance at
        /// once.
        /// </summary>
        public static bool IgnoreCulture = false;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType) : base()
        {
            _resourceManager = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                string desc = null;

                if (IgnoreCulture)
                    desc = _resourceManager.GetString(_resourceKey, CultureInfo.InvariantCulture);
                else
                    desc = _resourceManager.GetString(_resourceKey);

                // A null or whitespace lookup result shows the key in double brackets, for example
                // "[[NONE]]".
                if (!string.IsNullOrWhiteSpace(desc))
                    return desc;
                else
                    return string.Format("[[{0}]]", _resourceKey);
            }
        }
    }
}
