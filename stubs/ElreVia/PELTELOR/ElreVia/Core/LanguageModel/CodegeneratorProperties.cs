// Stand-in of the host (IDE core) type CodegeneratorProperties: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What a code generator can do or wants (asked through GetProperty).</summary>
    public enum CodegeneratorProperties
    {
        /// <summary>The result of an operation is written into the second operand's register.</summary>
        DestinationRegisterIsSecondOperand,
        /// <summary>A loaded instance pointer may be used again.</summary>
        ReuseInstancePointer,
        GenerateDirectCallInformation,
        GenerateCallingConventionForExternals,
        CGP_CPP_COMPATIBLE,
        CGP_NATIVE_STDCALL,
        CGP_STD_CDECL,
        cgp_OPT_bGENERATE_NECESSARY_EXPORTS,
        cgp_bIS_RISC,
        cgp_bNEEDS_INPUT_INVERSION_OUTPUT_COPY
    }
}
