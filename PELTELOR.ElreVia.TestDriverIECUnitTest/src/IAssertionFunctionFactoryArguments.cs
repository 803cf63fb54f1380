// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>What a new assertion function is generated from (the wizard's choices).</summary>
    public interface IAssertionFunctionFactoryArguments
    {
        AssertionFunctionType ImplementationType { get; }
        string AssertionFunctionName { get; }
        bool AddImplementationTemplate { get; }
        bool AddExplanatoryComments { get; }
        /// <summary>The IEC data type of the values compared.</summary>
        string Datatype { get; }
        /// <summary>The comparison (e.g. equal).</summary>
        string AssertType { get; }
    }
}
