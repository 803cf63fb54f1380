using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.Exceptions
{
    /// <summary>Exception class for signaling failures at connecting to the device or sending commands to it.</summary>
    public class IecUnitTestConnectException : TestFailedException
    {
        /// <summary>Constructs a new <c>IecUnitTestConnectException</c>.</summary>
        /// <param name="stMessage">The message describing the failure.</param>
        public IecUnitTestConnectException( string stMessage ) : base( stMessage )
        {
        }
    }
}
