// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>One run of an IEC unit test step of a test script.</summary>
    public interface IIecUnitTestContext
    {
        void Execute();
    }
}
