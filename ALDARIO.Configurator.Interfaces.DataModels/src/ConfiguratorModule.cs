// Written for this build (the family's own missing code, from part 139's callers): a module of the configurator database.
using System;

namespace ALDARIO.Configurator.Interfaces.DataModels
{
    /// <summary>A module the configurator knows: its id, material number, name and category.</summary>
    public class ConfiguratorModule
    {
        public ConfiguratorModule(Guid id, string materialNumber, string name, string category)
        {
            Id = id;
            MaterialNumber = materialNumber ?? string.Empty;
            Name = name ?? string.Empty;
            Category = category ?? string.Empty;
        }

        public Guid Id { get; }

        public string MaterialNumber { get; }

        public string Name { get; }

        public string Category { get; }
    }
}
