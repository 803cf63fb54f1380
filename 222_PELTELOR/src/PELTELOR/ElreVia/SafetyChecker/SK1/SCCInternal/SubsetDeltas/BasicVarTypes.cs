/*
 * Variable-type rules whose diagnosis keys carry the bas marker, exposed as a single
 * ISubsetVarTypes instance through Delta. Each check returns null to accept and a diagnosis key to
 * reject. Most accept only constant definitions or constant writes, and the word global check
 * accepts the output side. The byte/dword checks, the time forbidden-scope and global-IO checks,
 * and the word forbidden-scope, own-input and input-access checks return their key
 * unconditionally.
 */
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas
{
    [ConditionalActivateMessages ("AP.Safety")]
    internal /* singleton */
    class BasicVarTypes : ISubsetVarTypes
    {
        /// <summary>
        /// Private constructor: the one instance is created by the static field and obtained
        /// through Delta.
        /// </summary>
        private BasicVarTypes () {}

        public static
        ISubsetVarTypes Delta
        {
            get
            {
                return s_singleton;
            }
        }

        /// <summary>
        /// Numeric variables outside a subrange declaration pass only when defined as constants;
        /// false gives V52_bas_IntvarXOnlyConstant.
        /// </summary>
        public
        string ChkNumericVarNonsubDecl (bool bConstDefn)
        {
            return bConstDefn ? null : "V52_bas_IntvarXOnlyConstant";
        }

        public
        string ChkTimeVarForbiddenScope
        {
            get
            {
                return "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
            }
        }

        public
        string ChkTimeVarGlobalAtIO ()
        { // output reference => i.e. fbcall_returns + lvalue
          // input definition => i.e. fbdecl_inputs + lvalue
          // also impossible here is definition outside of parentheses

            return "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
        }

        public
        string ChkTimeVarGlobalNonIO (bool bConstDefn)
        {
            return bConstDefn ? null : "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
        }

        public
        string ChkTimeVarLocal (bool bConstDefn)
        {
            return bConstDefn ? null : "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
        }

        /// <summary>
        /// Reading a time output passes only for constant definitions, and writing a time input
        /// only when the assigned value is constant.
        /// </summary>
        public
        string ChkTimeVarAccessOutput (bool bConstDefn)
        {
            return bConstDefn ? null : "I67d_bas_CannotReadOutputXTypeY";
        }

        public
        string ChkTimeVarAccessInput (bool bAssignConst)
        {
            return bAssignConst ? null : "I66e_bas_CanOnlyWriteConstantsToInputXTypeY";
        }

        public
        string ChkWordVarForbiddenScope
        {
            get
            {
                return "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
            }
        }

        /// <summary>
        /// On the output side a word global passes (null); on the input side it gets the word key.
        /// </summary>
        public
        string ChkWordVarGlobalAtIO (bool bAtOut)
        { // output reference => i.e. fbcall_returns + lvalue
          // input definition => i.e. fbdecl_inputs + lvalue
          // also impossible here is definition outside of parentheses

            // xOut externals are definitions, but constant only on the consuming side
            return bAtOut ? null : "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
        }

        public
        string ChkWordVarGlobalNonIO (bool bConstDefn)
        {
            return bConstDefn ? null : "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
        }

        public
        string ChkWordVarLocal (bool bConstDefn)
        {
            return bConstDefn ? null : "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
        }

        public
        string ChkWordVarOwnInput ()
        {
            return "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
        }

        public
        string ChkWordVarAccessInput ()
        {
            return "I66c_bas_CannotWriteInputXTypeY";
        }

        /// <summary>
        /// Byte and dword variables are rejected whatever bAtIO is.
        /// </summary>
        public
        string ChkByteDwordVarNonsubDecl (bool bAtIO)
        {
            return "V57_bas_VarXTypeYNotAllowed";
        }

        public
        string ChkByteDwordVarAccessSub ()
        {
            return "I66c_I67c_bas_AccessXTypeYNotAllowed";
        }


        /// <summary>
        /// Initialised before any static member is first used, so Delta never returns null.
        /// </summary>
        private static ISubsetVarTypes s_singleton = new BasicVarTypes ();
    }
}
