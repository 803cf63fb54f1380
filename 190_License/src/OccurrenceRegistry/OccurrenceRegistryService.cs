/*
 * Loads and saves an occurrence registry as auxiliary file entries of a project that is identified
 * by an integer handle. Loading starts from a new, empty registry and passes it the legacy entry
 * first and then the current entry, skipping whichever is absent. Saving writes only the current
 * entry name.
 */
namespace License.OccurrenceRegistry
{
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{abf99b55-ae92-4a80-8e0c-9391ac129031}")]
    public class OccurrenceRegistryService : IOccurrenceRegistryService
    {
        private const string LegacyFileRegistriesName = "ProjectTimestampHash_6b2d8ac0";
        private const string FileRegistriesName = "ProjectHistoryAuxiliaryFileEntry";

        public IOccurrenceRegistry LoadOrCreate(int projectHandle)
        {
            var registry = new OccurrenceRegistry();
            var existsLegacy = AP.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, LegacyFileRegistriesName);
            LoadRegistryData(existsLegacy, LegacyFileRegistriesName, registry.LoadLegacyRegistries);
            var existsFileEntry = AP.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, FileRegistriesName);
            // The current entry is read after the legacy one, so its data reaches the registry
            // last.
            LoadRegistryData(existsFileEntry, FileRegistriesName, registry.LoadRegistries);
            return registry;

            // For an existing entry, copies its content into a memory stream that is disposed only
            // after the load callback returns.
            void LoadRegistryData(bool condition, string fileName, System.Action<System.IO.MemoryStream> loadAction)
            {
                if (!condition)
                    return;
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    AP.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, fileName, memoryStream);
                    loadAction(memoryStream);
                }
            }
        }

        /// <summary>
        /// The registry must be an OccurrenceRegistry, because it is cast to that class to
        /// serialize it.
        /// </summary>
        public void Save(int projectHandle, IOccurrenceRegistry registry)
        {
            using (var memoryStream = new System.IO.MemoryStream())
            {
                ((OccurrenceRegistry)registry).Save(memoryStream);
                // Only the current name is written, so the legacy entry is never written here.
                AP.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, FileRegistriesName, memoryStream);
            }
        }
    }
}
