// Written for this build (the family's own missing code, from part 139's callers): information on the configurator database.
namespace ALDARIO.Configurator.Interfaces.DataModels
{
    /// <summary>What the configurator tells about its database.</summary>
    public interface IDatabaseInfo
    {
        /// <summary>The file the database was read from.</summary>
        string FilePath { get; }

        /// <summary>The name the database gives itself.</summary>
        string Name { get; }

        /// <summary>The version of the database's content.</summary>
        string Version { get; }

        /// <summary>How many modules the database holds.</summary>
        int ModuleCount { get; }
    }
}
