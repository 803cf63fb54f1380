/*
 * Supplies the host with a message category labelled "ALDARIO COMBIVIS 6" and no icon; both
 * properties return constants.
 */
namespace ALDARIO.Combivis.Utilities
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;

    using ALDARIO.Combivis.Utilities.Properties;

    /// <summary>
    /// Defines message category for the COMBIVIS 6 messages.
    /// </summary>
    [TypeGuid("{EB4B5075-02CC-4B98-924E-393B71767C98}")]
    class AldarioMessageCategory : PELTELOR.ElreVia.Core.Messages.IMessageCategory
    {
        #region IMessageCategory Members

        public Icon Icon
        {
            // Always null, so no icon is provided for this category.
            get { return null; }
        }
        
        public string Text
        {
            get { return "ALDARIO COMBIVIS 6"; }
        }
        #endregion
    }
}
