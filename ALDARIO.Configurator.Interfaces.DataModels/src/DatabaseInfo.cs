// Written for this build (the family's own missing code, from part 139's callers): information on a configurator database.
using System;

namespace ALDARIO.Configurator.Interfaces.DataModels
{
    /// <summary>Reads the information of a configurator database at the time it is made.</summary>
    public class DatabaseInfo : IDatabaseInfo
    {
        public DatabaseInfo(ConfiguratorDatabase database)
        {
            if (database == null)
                throw new ArgumentNullException(nameof(database));
            FilePath = database.FilePath;
            Name = database.Name;
            Version = database.Version;
            ModuleCount = database.Modules.Count;
        }

        public string FilePath { get; }

        public string Name { get; }

        public string Version { get; }

        public int ModuleCount { get; }
    }
}
