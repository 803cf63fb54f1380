// Stand-in of the host (IDE core) type CompileAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Names of the attributes ({attribute '...'}) that the compiler reads.</summary>
    public static class CompileAttributes
    {
        /// <summary>The POU is linked into the application even when nothing calls it.</summary>
        public const string ATTRIBUTE_LINK_ALWAYS = "linkalways";

        public const string ATTRIBUTE_SIGNATURE_FLAG = "signature_flag";

        /// <summary>Marks the accessor methods (__get..., __set...) of a property.</summary>
        public const string ATTRIBUTE_PROPERTY = "property";

        /// <summary>Marks a declaration whose initial value is a constant block of data.</summary>
        public const string ATTRIBUTE_BLOBINITCONST = "blobinit_const";

        public const string ATTRIBUTE_IMPLICIT_INPUT = "implicit_input";

        public const string ATTRIBUTE_TRANSITION = "transition";

        public const string ATTRIBUTE_VARIABLE_LENGTH_ARRAY = "variable_length_array";

        /// <summary>Marks a global variable list whose variables are the parameters of its library.</summary>
        public const string ATTRIBUTE_PARAMETERLIST = "parameterlist";

        /// <summary>Marks a library or list whose names are reached only qualified.</summary>
        public const string ATTRIBUTE_QUALIFIED_ACCESS_ONLY = "qualified_only";
        /// <summary>Marks a POU that is generated callable from C++ code.</summary>
        public const string ATTRIBUTE_CPPCOMPATIBLE = "cppcompatible";

        /// <summary>Marks a POU that is implemented in C++ outside the application.</summary>
        public const string ATTRIBUTE_CPPEXTERNAL = "cppexternal";

        /// <summary>Marks a POU that is called at its address directly.</summary>
        public const string ATTRIBUTE_DIRECTCALL = "directcall";

        /// <summary>Marks an external POU called with the C calling convention.</summary>
        public const string ATTRIBUTE_C_CALLING_CONVENTION = "c_calling_convention";
        // Names the input assistant (179) uses (added for this build).
        public const string ATTRIBUTE_QUALIFIED_ONLY = ATTRIBUTE_QUALIFIED_ACCESS_ONLY;
        public const string ATTRIBUTE_SHOW = "show";
        public const string ATTRIBUTE_MONITORING = "monitoring";
        // Values of the monitoring attribute (068 checks them; added for this build).
        public const string ATTRIBUTEVALUE_VARIABLE = "variable";
        public const string ATTRIBUTEVALUE_CALL = "call";
        public const string ATTRIBUTE_IMPLICIT_CODE = "implicit_code";
        // Names 177 uses (added for this build).
        public const string ATTRIBUTE_EXTERNAL_NAME = "external_name";
        public const string ATTRIBUTE_COMMENT = "comment";
        public const string ATTRIBUTE_DOCUCOMMENT = "docucomment";
        public const string ATTRIBUTE_POU_FLAG = "pou_flag";
        // Names 010 uses (added for this build).
        public const string ATTRIBUTE_HIDE = "hide";
        // Names 141 uses (added for this build): the accessors of a property.
        public const string ATTRIBUTE_GET = "get";
        public const string ATTRIBUTE_SET = "set";
    }
}
