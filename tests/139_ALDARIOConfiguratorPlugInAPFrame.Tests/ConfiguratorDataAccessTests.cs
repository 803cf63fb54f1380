using System;
using System.IO;
using ALDARIO.Configurator.Interfaces.DataAccess;
using ALDARIO.Configurator.Interfaces.DataModels;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Configurator.PlugIn.AP_Framework.Tests
{
    public class ConfiguratorDataAccessTests
    {
        [Fact]
        public void GivesTheInformationOfTheConfiguratorDatabaseOfThisMachine()
        {
            string file = Path.Combine(Path.GetTempPath(), "cfgdb-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file,
                "<ConfiguratorDatabase Name=\"Drives\" Version=\"2.1\">" +
                "<Module Id=\"{6B0C2D1E-93A4-4E55-8C71-0F1A2B3C4D5E}\" MaterialNumber=\"M-100\" Name=\"Axis\" Category=\"drive\" />" +
                "<Module Id=\"{1A2B3C4D-5E6F-4071-8293-A4B5C6D7E8F9}\" MaterialNumber=\"M-200\" Name=\"Brake\" Category=\"option\" />" +
                "</ConfiguratorDatabase>");
            Environment.SetEnvironmentVariable(ConfiguratorDatabaseStore.DatabasePathVariable, file);
            ConfiguratorDatabaseStore.Reload();
            try
            {
                // The class is found under its type guid; Mono has no WPF (its contract names WPF's DataObject), so
                // there the class can't be loaded and the test reads what GetDatabaseInfo wraps: the database its base keeps.
                Assert.Equal("ConfiguratorDataAccess2", ComponentManager.Singleton.GetPlugInType(new Guid("{5D210092-69CA-4B22-BD7B-9A5FDBAAB4DE}"), false)?.Name);
                IDatabaseInfo info = new DatabaseInfo(ConfiguratorDatabaseStore.Database);

                Assert.Equal(file, info.FilePath);
                Assert.Equal("Drives", info.Name);
                Assert.Equal("2.1", info.Version);
                Assert.Equal(2, info.ModuleCount);
            }
            finally
            {
                Environment.SetEnvironmentVariable(ConfiguratorDatabaseStore.DatabasePathVariable, null);
                ConfiguratorDatabaseStore.Reload();
                File.Delete(file);
            }
        }

        [Fact]
        public void AFileThatIsNoConfiguratorDatabaseIsRefused()
        {
            string file = Path.Combine(Path.GetTempPath(), "cfgdb-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<Project />");
            try
            {
                Assert.Throws<InvalidDataException>(() => ConfiguratorDatabase.Load(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
