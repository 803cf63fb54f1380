// Stand-in of the host's test manager plug-in (type TestAction): a plain replacement so the test drivers compile and run; not the real host.
namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test step of a test script: title, the runner's verb it calls and its configuration.</summary>
    public class TestAction : ITestAction
    {
        public TestAction(string stTitle, string stRunner, string stVerb)
        {
            Title = stTitle;
            Command = new TestCommand(stRunner, stVerb);
        }

        public string Title { get; }
        public ITestCommand Command { get; }
        public ITestActionConfiguration Configuration { get; } = new TestActionConfiguration();

        /// <summary>Sets a configuration entry, adding it if it is missing.</summary>
        public TestAction Set(string stName, string stValue)
        {
            Configuration.Add(stName).Value = stValue;
            return this;
        }
    }
}
