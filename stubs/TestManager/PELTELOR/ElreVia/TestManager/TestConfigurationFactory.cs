// Stand-in of the host's test manager plug-in (type TestConfigurationFactory): a plain replacement so the test drivers compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>Creates the descriptions of configuration entries.</summary>
    [TypeGuid("{C6E6A304-40D8-468C-B0B9-0EE39AA5C9BB}")]
    public class TestConfigurationFactory : ITestConfigurationFactory
    {
        public ITestConfigurationEntryDescription CreateDescription(string name, string description, bool optional, string defaultValue)
        {
            return new TestConfigurationEntryDescription(name, description, optional, defaultValue);
        }

        public ITestConfigurationEntryDescription CreateDescription(string name, string description, string defaultValue)
        {
            return new TestConfigurationEntryDescription(name, description, false, defaultValue);
        }

        public ITestConfigurationEntryDescription CreateDescription(string name, string description)
        {
            return new TestConfigurationEntryDescription(name, description, false, null);
        }
    }
}
