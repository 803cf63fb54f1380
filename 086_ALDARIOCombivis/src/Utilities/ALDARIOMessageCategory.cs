namespace ALDARIO.Combivis.Utilities
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.Core.Projects;
    using _3S.ElreVia.Core.Security;
    using _3S.ElreVia.Core.TargetManagement;

    using ALDARIO.Combivis.Utilities.Properties;

    /// <summary>
    /// Defines message category for the COMBIVIS 6 messages.
    /// </summary>
    [TypeGuid("{EB4B5075-02CC-4B98-924E-393B71767C98}")]
    class AldarioMessageCategory : _3S.ElreVia.Core.Messages.IMessageCategory
    {
        #region IMessageCategory Members

        public Icon Icon
        {
            // No icon is supplied for this category.
            get { return null; }
        }
        
        public string Text
        {
            // Fixed category name shown in the message view.
            get { return "ALDARIO COMBIVIS 6"; }
        }
        #endregion
    }
}
