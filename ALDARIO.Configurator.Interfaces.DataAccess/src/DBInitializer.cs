// Written for this build (the family's own missing code, from part 139's callers): the configurator database initialiser,
// the base of the configurator's data access (the database is kept in ConfiguratorDatabaseStore).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ALDARIO.Configurator.Interfaces.DataModels;
using ALDARIO.ToolBox.Interfaces.DiagramDesignerReference;

namespace ALDARIO.Configurator.Interfaces.DataAccess
{
    /// <summary>
    /// Reads the configurator database once (on the first access) and answers the configurator
    /// access contract from it.
    /// </summary>
    public abstract class DBInitializer : IConfiguratorDataAccess
    {
        /// <summary>The configurator database, read on first use (see <see cref="ConfiguratorDatabaseStore"/>).</summary>
        public static ConfiguratorDatabase Database
        {
            get { return ConfiguratorDatabaseStore.Database; }
        }

        public IEnumerable<string> GetAllMaterialNumbers()
        {
            return Database.Modules.Select(m => m.MaterialNumber).Where(n => n.Length != 0).Distinct().ToList();
        }

        public object GetDatabase()
        {
            return Database;
        }

        /// <summary>The configurator keeps no additional property data in this build.</summary>
        public object GetAdditionalPropertyData()
        {
            return null;
        }

        public IReferenceItem GetItemReference(int projectHandle, Guid objectGuid, Guid moduleId)
        {
            ConfiguratorModule module = Database.Modules.FirstOrDefault(m => m.Id == moduleId);
            if (module == null)
                throw new ArgumentException("The configurator database holds no module " + moduleId.ToString("B"), nameof(moduleId));
            return new ModuleReference(projectHandle, objectGuid, module);
        }

        public DataObject SelectModuleWithWizard(IList<string> possibleModuleIDs)
        {
            if (possibleModuleIDs == null)
                throw new ArgumentNullException(nameof(possibleModuleIDs));
            return Select(Database.Modules.Where(m => possibleModuleIDs.Contains(m.Id.ToString()) || possibleModuleIDs.Contains(m.Id.ToString("B"))));
        }

        public DataObject SelectModuleWithWizard(string categoryID)
        {
            return Select(Database.Modules.Where(m => string.Equals(m.Category, categoryID, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// No module fits: null. One fits: it is the choice. Several: the user chooses in the configurator's
        /// selection wizard, a screen that is not in this build, so this refuses.
        /// </summary>
        static DataObject Select(IEnumerable<ConfiguratorModule> candidates)
        {
            List<ConfiguratorModule> modules = candidates.ToList();
            if (modules.Count == 0)
                return null;
            if (modules.Count > 1)
                throw new NotSupportedException("Choosing among several modules needs the configurator's selection wizard, which is not in this build.");
            return new DataObject(typeof(ConfiguratorModule).FullName, modules[0]);
        }

        /// <summary>A reference to a configurator module from an object of a project.</summary>
        public class ModuleReference : IReferenceItem
        {
            public ModuleReference(int projectHandle, Guid objectGuid, ConfiguratorModule module)
            {
                ProjectHandle = projectHandle;
                ObjectGuid = objectGuid;
                Module = module;
            }

            public int ProjectHandle { get; }

            public Guid ObjectGuid { get; }

            public ConfiguratorModule Module { get; }
        }
    }
}
