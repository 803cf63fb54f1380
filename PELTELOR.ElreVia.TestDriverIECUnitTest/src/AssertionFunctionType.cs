// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>The kind of a generated assertion: a function comparing single values, or a procedure comparing arrays.</summary>
    public enum AssertionFunctionType
    {
        FunctionSingleValueBased,
        ProcedureArrayBased,
        // The names 197 uses; keep them last.
        ValueBased = FunctionSingleValueBased,
        ArrayBased = ProcedureArrayBased,
    }
}
