// Stand-in of the host's test manager plug-in (type TestActionConfigurationEntry): a plain replacement so the test drivers compile and run; not the real host.
namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>One named value of a test step's configuration.</summary>
    public class TestActionConfigurationEntry : ITestActionConfigurationEntry
    {
        public TestActionConfigurationEntry(string stName, string stValue)
        {
            Name = stName;
            Value = stValue;
        }

        public string Name { get; }
        public string Value { get; set; }
    }
}
