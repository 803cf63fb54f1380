// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>Creates the run of an IEC unit test step.</summary>
    public interface IIecUnitTestContextFactory
    {
        IIecUnitTestContext CreateIecUnitTestContext(ITestScriptIecUnitTest4 iecUnitTest, ITestScriptRunner scriptRunner, IExecutionContext context);
    }
}
