// Missing file of this part (not shipped), written for this build with only the members its callers use.
using System;
using System.Collections.Generic;
using System.IO;

namespace License.OccurrenceRegistry
{
    /// <summary>The licensing occurrences of a project.</summary>
    public interface IOccurrenceRegistry
    {
        IEnumerable<IOccurrence> Occurrences { get; }

        /// <summary>Records an occurrence now.</summary>
        void AddOccurrence(OccurrenceActionEnum action, string profileName, string targetId, string targetVersion, Guid targetGuid);

        /// <summary>Adds the occurrence of a registry in the legacy binary layout.</summary>
        void LoadLegacyRegistries(Stream stream);

        /// <summary>Replaces the occurrences by those of the XML in the stream.</summary>
        void LoadRegistries(Stream stream);

        /// <summary>Writes the occurrences as XML.</summary>
        void Save(Stream stream);
    }
}
