using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    /// <summary>
    /// Import category.
    /// </summary>
    [TypeGuid("{7AADE813-943E-4C9A-B7AA-A2B6B0DC3B51}")]
    public sealed class ImportCategory : IMessageCategory
    {
        /// <summary>
        /// Gets text. Used as display name.
        /// </summary>
        public string Text
        {
            get
            {
                // The display name comes from the resource table, so it follows the UI culture
                // rather than a fixed string. The TypeGuid on the class is the identity the host
                // uses for this category, so it must stay stable.
                return Resource.IMPORT_CATEGORY;
            }
        }

        /// <summary>
        /// Gets the category icon. 
        /// </summary>
        public Icon Icon
        {
            get
            {
                // A null icon means the category is shown without an image.
                return null;
            }
        }
    }
}
