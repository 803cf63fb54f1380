// Missing file of this part (not shipped), written for this build with only the members its callers use.
using System.IO;

namespace License
{
    /// <summary>Reads and stores the product registry of a project (an auxiliary file entry of the project).</summary>
    public interface IOccuranceRegistryService
    {
        /// <summary>A new, empty registry.</summary>
        IOccuranceRegistry Create();

        /// <summary>The registry of the open project; null when it has none.</summary>
        IOccuranceRegistry Load(int projectHandle);

        /// <summary>The registry in the project file being read; null when it has none.</summary>
        IOccuranceRegistry Load(Stream projectStream);

        void Save(int projectHandle, IOccuranceRegistry registry);
    }
}
