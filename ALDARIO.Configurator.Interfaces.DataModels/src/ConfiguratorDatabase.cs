// Written for this build (the family's own missing code, from part 139's callers): the configurator database, read
// from an XML file in this build's own layout (the vendor's database format is not in the repository):
// <ConfiguratorDatabase Name=".." Version=".."><Module Id="{guid}" MaterialNumber=".." Name=".." Category=".." /></ConfiguratorDatabase>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ALDARIO.Configurator.Interfaces.DataModels
{
    /// <summary>The modules of the configurator and where they were read from.</summary>
    public class ConfiguratorDatabase
    {
        public ConfiguratorDatabase(string filePath, string name, string version, IEnumerable<ConfiguratorModule> modules)
        {
            FilePath = filePath;
            Name = name ?? string.Empty;
            Version = version ?? string.Empty;
            Modules = (modules ?? Enumerable.Empty<ConfiguratorModule>()).ToList().AsReadOnly();
        }

        public string FilePath { get; }

        public string Name { get; }

        public string Version { get; }

        public IList<ConfiguratorModule> Modules { get; }

        /// <summary>
        /// Reads the database file. A missing file gives an empty database (the configurator then knows no
        /// module); a file that is not a configurator database throws <see cref="InvalidDataException"/>.
        /// </summary>
        public static ConfiguratorDatabase Load(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));
            if (!File.Exists(filePath))
                return new ConfiguratorDatabase(filePath, string.Empty, string.Empty, null);

            XElement root = XDocument.Load(filePath).Root;
            if (root == null || root.Name.LocalName != "ConfiguratorDatabase")
                throw new InvalidDataException("Not a configurator database: " + filePath);

            var modules = new List<ConfiguratorModule>();
            foreach (XElement module in root.Elements("Module"))
            {
                Guid id;
                if (!Guid.TryParse((string)module.Attribute("Id"), out id))
                    throw new InvalidDataException("A module of the configurator database has no valid id: " + filePath);
                modules.Add(new ConfiguratorModule(id, (string)module.Attribute("MaterialNumber"), (string)module.Attribute("Name"), (string)module.Attribute("Category")));
            }
            return new ConfiguratorDatabase(filePath, (string)root.Attribute("Name"), (string)root.Attribute("Version"), modules);
        }
    }
}
