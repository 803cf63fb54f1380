using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Provides a summary of the revisions which make up some working copy.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnWorkingCopyVersionSummary : IComparable<ISvnWorkingCopyVersionSummary>, IEquatable<ISvnWorkingCopyVersionSummary>
    {
        /// <summary>
        /// Returns the lowest revision number of any of the items in the working copy
        /// </summary>
        long MinVersion { get; }

        /// <summary>
        /// Returns the highest revision number of any of the items in the working copy.
        /// </summary>
        long MaxVersion { get; }

        /// <summary>
        /// Gets a bool indicating whether one or more of the versioned 
        /// directories in the working copy has a non-infinite working copy depth. This 
        /// indicates a high probability that some part of the working copy is missing 
        /// or out-of-date compared to the repository HEAD revision.
        /// </summary>
        bool IncompleteWorkingCopy { get; }

        /// <summary>
        /// Gets a bool indicating whether one or more file in the working copy has been modified.
        /// </summary>
        bool Modified { get; }

        /// <summary>
        /// Gets a bool indicating whether part(s) of the working copy are switched to another source repository tree or branch.
        /// </summary>
        bool Switched { get; }

        /// <summary>
        /// true if this equals to the current repository version, otherwise false.
        /// </summary>
        bool CleanVersion { get; }

        /// <summary>
        /// Single text form of the revision range and flags above, for display.
        /// </summary>
        string VersionSummary { get; }
    }
}
