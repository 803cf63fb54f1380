// Stand-in of the host's test manager plug-in (type TestCommand): a plain replacement so the test drivers compile and run; not the real host.
namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The runner and verb a test step calls.</summary>
    public class TestCommand : ITestCommand
    {
        public TestCommand(string stRunner, string stVerb)
        {
            Runner = stRunner;
            Verb = stVerb;
        }

        public string Runner { get; }
        public string Verb { get; }
        public string TestRunner => Runner;
    }
}
