/*
 * Describes one test POU for execution: its names, timeout, categories, grouping and contained
 * test cases. Defaults are set so that every collection starts empty rather than null.
 */
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.MultiTest;
using PELTELOR.ElreVia.TestDriverIECUnitTestShared;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution
{
    internal class TestPouInformation : System.IComparable<TestPouInformation>
    {
        private string[]  _testCaseCategories;
        private int       _nTestCaseCount;
        private long[]    _groupTimeouts;
        private TestCaseInformation[] _testCases;

        public TestPouInformation( string stPouName )
        {
            PouName           = stPouName;
            // Starts equal to PouName but is set independently afterwards; sorting uses this name,
            // not PouName.
            TestCaseName      = PouName;
            TimeoutMs         = Defaults.DefaultTimeout;
            IsFunctionBlock   = false;
            _testCaseCategories = new string[ 0 ];
            _nTestCaseCount   = 0;
            MustExecuteSerialized = false;
            TestCaseGroup     = "";
            _groupTimeouts    = new long[0];
            IsMultiTest       = false;
            _testCases        = new TestCaseInformation[0];
        }

        /// <summary>FB(true) or Program(false)</summary>
        public bool IsFunctionBlock { get; set; }

        public string PouName { get; set; }

        public string TestCaseName { get; set; }

        public long TimeoutMs { get; set; }

        /// <summary>
        /// For a PouName of "Foo" this gives "instFoo". NameForCall uses it for function blocks,
        /// which are called through an instance, and the bare POU name for programs.
        /// </summary>
        public string InstanceName
        {
            get { return "inst" + PouName; }
        }

        public string NameForCall
        {
            get { return IsFunctionBlock ? InstanceName : PouName; }
        }

        #region (Optional) SortOrders
        /// <summary>
        /// Culture-sensitive string comparison of TestCaseName; a null name on this object throws.
        /// </summary>
        public int CompareTo(TestPouInformation other)
        {
            return TestCaseName.CompareTo( other.TestCaseName );
        }
        #endregion

        public string[] TestCaseCategories
        {
            get { return _testCaseCategories; }
            // Null is stored as an empty array, so readers never need a null check; TestCases
            // behaves the same way.
            set { _testCaseCategories = value ?? new string[0]; }
        }

        /// <summary>Number of test cases</summary>
        public int TestCaseCount
        {
            get { return _nTestCaseCount; }
            // Negative counts are stored as 0.
            set { _nTestCaseCount = value > 0 ? value : 0; }
        }

        public bool MustExecuteSerialized { get; set; }

        public string TestCaseGroup { get; set; }

        public long[] TestCaseGroupTimeout
        {
            get { return _groupTimeouts; }
            set
            {
                // Unlike the other array setters, null is rejected here with ArgumentNullException
                // instead of being replaced.
                if( value == null )
                    throw new System.ArgumentNullException( "value" );
                _groupTimeouts = value;
            }
        }

        public bool IsMultiTest { get; set; }

        public TestCaseInformation[] TestCases
        {
            get { return _testCases; }
            set { _testCases = value ?? new TestCaseInformation[0]; }
        }

        /// <summary>The namespace this POU resides in</summary>
        public string Namespace { get; set; }
    }
}
