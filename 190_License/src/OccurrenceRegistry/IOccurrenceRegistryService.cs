// Missing file of this part (not shipped), written for this build with only the members its callers use.
namespace License.OccurrenceRegistry
{
    /// <summary>Reads and stores the occurrence registry of a project (in its auxiliary file entries).</summary>
    public interface IOccurrenceRegistryService
    {
        IOccurrenceRegistry LoadOrCreate(int projectHandle);

        void Save(int projectHandle, IOccurrenceRegistry registry);
    }
}
