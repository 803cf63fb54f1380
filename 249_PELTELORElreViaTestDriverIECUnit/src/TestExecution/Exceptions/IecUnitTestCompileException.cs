using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.Exceptions
{
    /// <summary>Exception class for signaling failures at compile.</summary>
    public class IecUnitTestCompileException : TestFailedException
    {
        /// <summary>Constructs a new <c>IecUnitTestCompileException</c>.</summary>
        /// <param name="stMessage">The message describing the failure.</param>
        public IecUnitTestCompileException( string stMessage ) : base( stMessage )
        {
        }
    }
}
