// Stand-in of the host (IDE core) type CompileAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Names of the attributes ({attribute '...'}) that the compiler reads.</summary>
    public static class CompileAttributes
    {
        public const string ATTRIBUTE_SIGNATURE_FLAG = "signature_flag";

        /// <summary>Marks the accessor methods (__get..., __set...) of a property.</summary>
        public const string ATTRIBUTE_PROPERTY = "property";

        /// <summary>Marks a declaration whose initial value is a constant block of data.</summary>
        public const string ATTRIBUTE_BLOBINITCONST = "blobinit_const";

        public const string ATTRIBUTE_IMPLICIT_INPUT = "implicit_input";

        public const string ATTRIBUTE_TRANSITION = "transition";

        public const string ATTRIBUTE_VARIABLE_LENGTH_ARRAY = "variable_length_array";
    }
}
