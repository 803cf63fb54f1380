using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.Exceptions
{
    /// <summary>Exception class for signaling failures at download.</summary>
    public class IecUnitTestDownloadException : TestFailedException
    {
        /// <summary>Constructs a new <c>IecUnitTestDownloadException</c>.</summary>
        /// <param name="stMessage">The message describing the failure.</param>
        public IecUnitTestDownloadException( string stMessage ) : base( stMessage )
        {
        }
    }
}
