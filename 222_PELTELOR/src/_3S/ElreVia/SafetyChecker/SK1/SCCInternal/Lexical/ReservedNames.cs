/*
 * Classifies identifiers that collide with reserved names and returns the key of a diagnostic
 * phrase that tells which kind of reserved name was hit. Each public classifier uppercases the
 * input with the invariant culture and tests it against ordered groups of word lists through
 * MyFind. The index of the group that matched picks the phrase, so the order of the arguments
 * decides the result. Names can also match through derived forms: an SF_ or SAFE prefix on a
 * standard name, a conversion such as INT_TO_REAL, or a typed function such as ADD_DINT.
 */
using System;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical
{
    [ConditionalActivateMessages("AP.Safety")]
    static class ReservedNames
    {
        /// <summary>
        /// Prefix stripped by ClassifyReservedElementaryTypeName, e.g. "SAFEDINT" leaves "DINT";
        /// the rest is matched against elementary lists only, so "SAFEANY" is not reserved.
        /// </summary>
        const string SAFETYPE_PREFIX = "SAFE";

        /// <summary>
        /// Prefix stripped by ClassifyReservedFbName before the rest is looked up among the
        /// standard function blocks, e.g. "SF_TON" leaves "TON".
        /// </summary>
        internal const string SAFEFB_PREFIX = "SF_";
        /// <summary>
        /// One separator held in two forms: the char form feeds Split and the string form feeds the
        /// Contains test in MyFindTypedFunction.
        /// </summary>
        const char CH_TYPEDFUN_SEP = '_';
        const string ST_TYPEDFUN_SEP = "_";

        static private readonly string [] SAFETY_KEYWORDS = new string [] { "IOAPI", "IOIN", "IOOUT", "SYSONLY" };
        static private readonly string[] STDCDS_ELEMENTARY_DATATYPES = // from "Standard.lib", sections 2.3.1, 2.3.3
            new string[] { 
				"BIT","CHAR","WCHAR",
                "LDT","LTIME","LTOD" 
			};
        static private readonly string [] STDCDS_KEYWORDS = new string[] {
		    "ABSTRACT","CLASS","END_CLASS","EXTENDS","FINAL","IMPLEMENTS","INTERFACE","END_INTERFACE",
            "INTERNAL","METHOD","END_METHOD","NAMESPACE","END_NAMESPACE","OVERLAP","OVERRIDE",
            "PERSISTENT","PRIVATE","PROTECTED","PUBLIC","PROPERTY","UNION","END_UNION","VAR_STAT",
            "POINTER","REF_TO","ADR","BITADR","REF","CONTINUE","INDEXOF","SIZEOF","INI","NULL",
            "TEST_AND_SET","THIS","SUPER"
        };
        static private readonly string[] STDCDS_IL_OPERATION = new string[] {
		    "ANDN","ORN","XORN","CAL","CALC","CALCN","JMP","JMPC","JMPCN","LD","LDN","ORN","R","S","RET","RETC","RETCN",
            "ST","STN"		
			
        };

        static private readonly string[] ANNEXC_KEYWORDS = new string[] {
			"ACTION","END_ACTION","ARRAY","OF","AT","CASE","OF","ELSE","END_CASE","CONFIGURATION",
			"END_CONFIGURATION","CONSTANT","EN","ENO","EXIT","FALSE","F_EDGE","FOR","TO","BY","DO","END_FOR",
			"FUNCTION","END_FUNCTION","FUNCTION_BLOCK","END_FUNCTION_BLOCK","IF","THEN","ELSIF","ELSE","END_IF",
			"INITIAL_STEP","END_STEP","NOT","MOD","AND","XOR","OR","PROGRAM","WITH","PROGRAM","END_PROGRAM",
			"R_EDGE","READ_ONLY","READ_WRITE","REPEAT","UNTIL","END_REPEAT","RESOURCE","ON","END_RESOURCE",
			"RETAIN","NON_RETAIN","RETURN","STEP","END_STEP","STRUCT","END_STRUCT","TASK","TRANSITION",
			"FROM","TO","END_TRANSITION","TRUE","TYPE","END_TYPE","VAR","END_VAR","VAR_INPUT","VAR_OUTPUT",
			"VAR_IN_OUT","VAR_TEMP","VAR_EXTERNAL","VAR_ACCESS","VAR_CONFIG","VAR_GLOBAL","WHILE","DO","END_WHILE",
			"WITH"
		};

        static private readonly string[] SECTION23_ELEMENTARY_DATATYPES = new string[] {
                "BOOL",
                "SINT","INT","DINT","LINT","USINT","UINT","UDINT","ULINT",
                "REAL","LREAL",
                "TIME","DATE","TIME_OF_DAY","TOD","DATE_AND_TIME","DT",
                "STRING","BYTE","WORD","DWORD","LWORD","WSTRING",
            };
        static private readonly string[] SECTION23_GENERIC_DATATYPES = new string[]  {
                "ANY","ANY_DERIVED","ANY_ELEMENTARY","ANY_MAGNITUDE","ANY_NUM","ANY_REAL","ANY_INT","ANY_BIT",
                "ANY_STRING","ANY_DATE",
            }; //10

        /// <summary>
        /// String.Split prefers the earlier separator when several match at the same position, so
        /// "INT_TO_BCD_WORD" splits into INT and WORD; with "_TO_" first it would give INT and
        /// BCD_WORD.
        /// </summary>
        static private readonly string[]
            SECTION2514_CONVERSION_SPLITTERS = new string[] { "_TO_BCD_", "_BCD_TO_", "_TO_" }; // BCD must be first!

        static private readonly string[] SECTION2515_TYPEABLE_STDFUNS = new string[] {
			"TRUNC","ABS","SQRT","LN","LOG","EXP","SIN","COS","TAN","ASIN","ACOS","ATAN",
            "ADD","MUL","SUB","DIV","MOD","EXPT","MOVE","SHL","SHR","ROR","ROL","AND",
			"OR","XOR","NOT","SEL","MAX","MIN","LIMIT","MUX","GT","GE","EQ","LE","LT","NE",
			"LEN","LEFT","RIGHT","MID","CONCAT","INSERT","DELETE","REPLACE","FIND"
		};
        static private readonly string[]
            SECTION2515_SPECIAL_TYPED_STDFUNS = new string[] {
                "ADD_TIME","ADD_TOD_TIME","ADD_DT_TIME",
                "SUB_TIME","SUB_DATE_DATE","SUB_TOD_TIME","SUB_TOD_TOD","SUB_DT_TIME","SUB_DT_DT",
                "MULTIME","DIVTIME",
                "CONCAT_DATE_TOD",
            }; //12

        static private readonly string[] SECTION2523_STDFBS = new string[] {
                "SR","RS","R_TRIG","F_TRIG",
                "CTU","CTU_DINT","CTU_LINT","CTU_UDINT","CTU_ULINT",
                "CTD","CTD_DINT","CTD_LINT","CTD_UDINT","CTD_ULINT",
                "CTUD","CTUD_DINT","CTUD_LINT","CTUD_UDINT","CTUD_ULINT",
                "TP","TON","TOF",
            }; //22

        static private readonly string[] PART5_STD_COMMFBS = new string[] {
                "REMOTE_VAR",
				"STATUS","USTATUS","READ","USEND","URCV","BSEND","BRCV","WRITE","SEND","RCV","NOTIFY","ALARM","CONNECT"
            }; // 14


        /// <summary>
        /// Returns true at the first list holding an exact, case-sensitive match, so callers pass
        /// uppercased text. k is the zero-based position of that list among the arguments, e.g. a
        /// hit in the third list gives k=2. On failure k ends equal to the number of lists.
        /// </summary>
        static bool MyFind(string stUp, out int k, params string[][] aastReserved)
        {
            k = 0;

            foreach (string[] astReserved in aastReserved)
            {
                if(null != System.Array.Find(astReserved, stUp.Equals))
                    return true;
                ++k;
            }
            return false;
        }
        /// <summary>
        /// Succeeds when the split yields at least two parts and the first two are each found in
        /// the given lists. kFrom and kTo then give the list each type came from. If the first
        /// lookup fails, kTo stays -1.
        /// </summary>
        static bool MyFindConversion(string stUp, out int kFrom, out int kTo, params string[][] aastElementaryDatatypes)
        {
            kFrom = -1;
            kTo = -1;
            string[] ast = stUp.Split(SECTION2514_CONVERSION_SPLITTERS, StringSplitOptions.RemoveEmptyEntries); // may be BCD_TO_DINT
            return ast.Length>1     // or DINT_TO_BCD
                && MyFind(ast[0], out kFrom, aastElementaryDatatypes) && MyFind(ast[1], out kTo, aastElementaryDatatypes);
        }
        /// <summary>
        /// The Contains test runs before ast[1] is read and short-circuits, so the index exists
        /// whenever it is used. For "ADD_DINT" the parts are ADD and DINT, giving kType 0, while
        /// "ADD_LTIME" gives kType 1. The index of the function list is not used.
        /// </summary>
        static bool MyFindTypedFunction(string stUp, string[] astFunctions, out int kType, params string[][] aastElementaryDatatypes)
        {
            // e.g. ADD_DINT
            kType = -1;
            int k;
            string[] ast = stUp.Split(new char[] { CH_TYPEDFUN_SEP });
            return stUp.Contains(ST_TYPEDFUN_SEP)
                && MyFind(ast[0], out k, astFunctions)
                && MyFind(ast[1], out kType, aastElementaryDatatypes);
        }

        /// <summary>
        /// stOrg must not be null, because ToUpperInvariant is called on it. When the result is
        /// false, stclass is null.
        /// </summary>
        internal static bool ClassifyReservedFbName(string stOrg, out string stclass)
        {
            string stUp = stOrg.ToUpperInvariant();
            int k;
            if (MyFind(stUp, out k, SECTION2523_STDFBS, PART5_STD_COMMFBS))
            {
                // k is 0 for a standard function block and 1 for a communication function block.
                stclass = k==0 ? Phrases._reservedStdFbName_ : Phrases._reservedIec5CommunicationFbName_;
                return true;
            }
            // Only standard function blocks count after the prefix, e.g. "sf_ctu" becomes "CTU"
            // and matches, while "SF_READ" does not.
            if (stUp.StartsWith(SAFEFB_PREFIX))
            {
                string stSafe = stUp.Substring(SAFEFB_PREFIX.Length);
                if (MyFind(stSafe, out k, SECTION2523_STDFBS))
                {
                    stclass = Phrases._reservedS3SFbName_;
                    return true;
                }
            }
            stclass = null;
            return false;
        }
        internal static bool ClassifyReservedElementaryTypeName(string stOrg, out string stclass)
        {
            string stUp = stOrg.ToUpperInvariant();
            int k;
            if (MyFind(stUp, out k, SECTION23_ELEMENTARY_DATATYPES, SECTION23_GENERIC_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
            {
                // k 0 or 1 means an elementary or generic standard type. k 2 means a type from the
                // second elementary list, e.g. "LTIME".
                stclass = k == 0 || k == 1 ? Phrases._reservedStdTypeName_ : Phrases._reservedS3STypeName_;
                return true;
            }
            // e.g. "SafeBool" becomes "SAFEBOOL", which leaves "BOOL" and is classified as a
            // safety type name.
            if (stUp.StartsWith(SAFETYPE_PREFIX))
            {
                string stSafe = stUp.Substring(SAFETYPE_PREFIX.Length);
                if (MyFind(stSafe, out k, SECTION23_ELEMENTARY_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
                {
                    stclass = Phrases._reservedS3STypeName_;
                    return true;
                }
            }
            stclass = null;
            return false;
        }

        internal static bool ClassifyReservedOther(string stOrg, out string stclass)
        {
            string stUp = stOrg.ToUpperInvariant();
            int k;
            if (MyFind(stUp, out k, ANNEXC_KEYWORDS, SAFETY_KEYWORDS, STDCDS_KEYWORDS))
            {
                // k 0 means a standard keyword. k 1 and k 2, the safety keywords and the further
                // keywords, share one phrase.
                stclass = k==0 ? Phrases._reservedStdKeyword_ : Phrases._reservedS3SKeyword_;
                return true;
            }
            // Keywords are tested first, so "AND", "OR", "XOR", "NOT" and "MOD", which also appear
            // among the typeable functions, are reported as standard keywords.
            if (MyFind(stUp, out k, SECTION2515_SPECIAL_TYPED_STDFUNS, SECTION2515_TYPEABLE_STDFUNS, STDCDS_IL_OPERATION))
            {
                // k 2 means an IL operation such as "LD" or "JMPC".
                stclass = k == 0 || k==1 ? Phrases._reservedStdFunctionName_ : Phrases._reservedILOperation_;
                return true;
            }
            int kFrom, kTo;
            if (MyFindConversion(stUp, out kFrom, out kTo, SECTION23_ELEMENTARY_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
            {
                // "INT_TO_REAL" has kFrom=0 and kTo=0, so it is a standard conversion.
                // "INT_TO_LTIME" has kTo=1, so it takes the other phrase.
                stclass = kFrom==0 && kTo==0 ? Phrases._reservedStdConversionName_ : Phrases._reserved3SConversionName_;
                return true;
            }
            if (MyFindTypedFunction(stUp, SECTION2515_TYPEABLE_STDFUNS, out k, SECTION23_ELEMENTARY_DATATYPES, STDCDS_ELEMENTARY_DATATYPES))
            {
                // e.g. "MAX_REAL" has kType 0, so it is a standard typed function. "MAX_LDT" has
                // kType 1.
                stclass = k == 0 ? Phrases._reservedStdTypedFunctionName_ : Phrases._reserved3STypedFunctionName_;
                return true;
            }
            stclass = null;
            return false;
        }
    }
}
