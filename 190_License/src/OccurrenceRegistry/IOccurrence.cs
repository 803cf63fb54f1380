// Missing file of this part (not shipped), written for this build with only the members its callers use.
using System;

namespace License.OccurrenceRegistry
{
    /// <summary>One licensing occurrence: a profile applied to a device.</summary>
    public interface IOccurrence
    {
        DateTime DateTime { get; }

        OccurrenceActionEnum Action { get; }

        string ProfileName { get; }

        string TargetId { get; }

        string TargetVersion { get; }

        Guid TargetGuid { get; }
    }
}
