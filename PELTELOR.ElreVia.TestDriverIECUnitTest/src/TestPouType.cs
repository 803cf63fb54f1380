// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>The library function block a generated test POU extends.</summary>
    public enum TestPouType
    {
        TmTestCase,
        TmBaseMultiTest,
        // The spelling 197 uses; keep it last.
        TmBaseMultitest = TmBaseMultiTest,
    }
}
