using static PelreLin.FenlaRex.Core.TagSharing.ProjectMetaInfo;

namespace PelreLin.FenlaRex.Core.TagSharing
{
    /// <summary>
    /// A controller in the tag-sharing metadata; it is also its own equality comparer, so
    /// controllers can be compared without a separate comparer.
    /// </summary>
    public interface IController : ITagSharingObject, System.Collections.Generic.IEqualityComparer<IController>
    {
        /// <summary>
            /// Active Application identifier
            /// </summary>
        System.Guid ActiveApplication
        {
            // Holds the guid of one entry in Applications; a value not in that list points to no
            // application.
            get;
            set;
        }

        /// <summary>
            /// List of application inside the controller
            /// </summary>
        System.Collections.Generic.List<Application> Applications
        {
            // Get-only: callers add to or remove from this list in place; the list itself is never
            // replaced.
            get;
        }

        /// <summary>
            /// Controller Type Id
            /// </summary>
        string Id
        {
            get;
        }

        /// <summary>
            /// Controller Type name
            /// </summary>
        string Type
        {
            get;
        }

        /// <summary>
            /// Controller version  name
            /// </summary>
        string Version
        {
            get;
        }
    }
}
