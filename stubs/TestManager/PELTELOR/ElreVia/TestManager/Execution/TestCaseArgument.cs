// Stand-in of the host's test manager plug-in (type TestCaseArgument): a plain replacement so the test drivers compile and run; not the real host.
namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>A named argument of a test case: input (read by the steps) or output (written by them).</summary>
    public class TestCaseArgument : ITestCaseInputArgument, ITestCaseOutputArgument
    {
        public TestCaseArgument(string stName, object value)
        {
            Name = stName;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }
}
