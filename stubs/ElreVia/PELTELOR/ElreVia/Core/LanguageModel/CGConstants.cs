// Stand-in of the host (IDE core) type CGConstants: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Constants of the code generators: paths of their target settings.</summary>
    public static class CGConstants
    {
        public const string TRG_MOTOROLABYTEORDER = "codegenerator\\motorola-byteorder";
        public const string TRG_FPU = "codegenerator\\fpu";
        public const string TRG_C_CALLING_CONVENTION = "codegenerator\\c-calling-convention";
        public const string TRG_ATOMIC_READ_WRITE_64BIT = "codegenerator\\atomic-read-write-64bit";
        public const string TRG_CESTACKFRAME = "codegenerator\\ce-stackframe";
        public const string TRG_RESERVED_REGISTERS = "codegenerator\\reserved-registers";
        public const string TRG_LOAD_STORE_REGISTER_EXCLUSIVE = "codegenerator\\load-store-register-exclusive";
        public const string TRG_GENERATE_DIV = "codegenerator\\generate-div";
    }
}
