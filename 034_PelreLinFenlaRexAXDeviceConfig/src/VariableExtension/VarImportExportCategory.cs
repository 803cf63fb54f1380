using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    /// <summary>
    /// VarImportExport category
    /// </summary>
    [TypeGuid("{CF9992F6-896A-4657-96D7-657A574FF1A8}")]
    public sealed class VarImportExportCategory : IMessageCategory
    {
        /// <summary>
        /// Gets text. Used as display name.
        /// </summary>
        public string Text
        {
            get
            {
                // The display name is resolved from resources on each read. The class's TypeGuid
                // identifies this category to the host and must not collide with ImportCategory's
                // GUID.
                return Resource.VARIABLE_IMPORT_EXPORT_CATEGORY;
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
