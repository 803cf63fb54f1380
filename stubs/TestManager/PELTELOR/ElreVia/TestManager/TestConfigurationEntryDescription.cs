// Stand-in of the host's test manager plug-in (type TestConfigurationEntryDescription): a plain replacement so the test drivers compile and run; not the real host.
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>Name, description and default of one configuration entry a test runner's verb takes.</summary>
    public class TestConfigurationEntryDescription : ITestConfigurationEntryDescription
    {
        public TestConfigurationEntryDescription(string name, string description, bool optional, string defaultValue)
        {
            Name = name;
            Description = description;
            Optional = optional;
            DefaultValue = defaultValue;
        }

        public string Name { get; }
        public string Description { get; }
        public bool Optional { get; }
        public string DefaultValue { get; }
    }
}
