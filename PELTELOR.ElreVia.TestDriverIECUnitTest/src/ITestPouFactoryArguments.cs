// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>What a new test POU is generated from (the wizard's choices).</summary>
    public interface ITestPouFactoryArguments
    {
        TestPouType ImplementationType { get; }
        string TestPouName { get; }
        string TestCaseName { get; }
        string[] TestCategories { get; }
        UInt64 TestCaseTimeout { get; }
        bool AddDefaultMethods { get; }
        bool AddImplementationTemplate { get; }
        bool AddExplanatoryComments { get; }
        string TestCaseGroup { get; }
        string TestCaseGroupTimeout { get; }
    }
}
