// Stand-in of the host (IDE core) type CodegeneratorConstants: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Values the code generators put into the generated code.</summary>
    public static class CodegeneratorConstants
    {
        /// <summary>The mark a 32-bit target's code writes to the stack at a call into external code (found again on an exception).</summary>
        public const uint STACKMARKER32 = 0x4B52414D;

        /// <summary>The mark a 64-bit target's code writes to the stack at a call into external code.</summary>
        public const ulong STACKMARKER64 = 0x4B52414D4B52414D;
    }
}
