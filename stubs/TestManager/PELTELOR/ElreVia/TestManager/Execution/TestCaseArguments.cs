// Stand-in of the host's test manager plug-in (type TestCaseArguments): a plain replacement so the test drivers compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>The input or output arguments of a test case, found by name.</summary>
    public class TestCaseArguments : ITestCaseInputArguments, ITestCaseOutputArguments
    {
        private readonly List<TestCaseArgument> _arguments = new List<TestCaseArgument>();

        public TestCaseArguments(params TestCaseArgument[] arguments)
        {
            _arguments.AddRange(arguments);
        }

        public int Count => _arguments.Count;

        public bool Contains(string stArgumentName) => Find(stArgumentName) != null;
        public bool Contains(ITestCaseInputArgument argument) => _arguments.Contains(argument as TestCaseArgument);
        public bool Contains(ITestCaseOutputArgument argument) => _arguments.Contains(argument as TestCaseArgument);

        ITestCaseInputArgument ITestCaseInputArguments.this[int nIndex] => _arguments[nIndex];
        ITestCaseInputArgument ITestCaseInputArguments.this[string stArgumentName] => Find(stArgumentName);
        ITestCaseOutputArgument ITestCaseOutputArguments.this[int nIndex] => _arguments[nIndex];
        ITestCaseOutputArgument ITestCaseOutputArguments.this[string stArgumentName] => Find(stArgumentName);

        public TestCaseArgument Find(string stArgumentName) => _arguments.Find(a => a.Name == stArgumentName);

        public void CopyTo(ITestCaseInputArgument[] arr, int nArrayIndex)
        {
            for (int i = 0; i < _arguments.Count; i++)
                arr[nArrayIndex + i] = _arguments[i];
        }

        public void CopyTo(ITestCaseOutputArgument[] arr, int nArrayIndex)
        {
            for (int i = 0; i < _arguments.Count; i++)
                arr[nArrayIndex + i] = _arguments[i];
        }

        IEnumerator<ITestCaseInputArgument> IEnumerable<ITestCaseInputArgument>.GetEnumerator() => _arguments.GetEnumerator();
        IEnumerator<ITestCaseOutputArgument> IEnumerable<ITestCaseOutputArgument>.GetEnumerator() => _arguments.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _arguments.GetEnumerator();
    }
}
