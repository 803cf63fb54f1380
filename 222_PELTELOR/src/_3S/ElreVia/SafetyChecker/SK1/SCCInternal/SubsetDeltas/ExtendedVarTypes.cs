/*
 * Supplies the Extended-level answers for the ISubsetVarTypes rule set through one shared
 * instance. Each check returns an error key, or null when that rule raises no error at this level.
 * Here only the time rules return keys: the forbidden-scope property gives one constant key, and
 * the non-I/O global check gives the same key unless the variable is a constant definition. Every
 * other check returns null whatever its arguments.
 */
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Grammar;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Grammar.Terms;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.ParserAuxilliary;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Setup;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.IEC;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.SafetyKeys;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.PlcopenValues;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lists;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.ModellingConstructs;
using PELTELOR.ElreVia.Output;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas
{
    [ConditionalActivateMessages("AP.Safety")]
    class ExtendedVarTypes : ISubsetVarTypes
    {
        /// <summary>
        /// The private constructor leaves s_singleton as the only instance.
        /// </summary>
        private ExtendedVarTypes()
        { }

        /// <summary>
        /// Static initialization sets s_singleton before this getter first runs, so the returned
        /// instance is never null.
        /// </summary>
        public static ISubsetVarTypes Delta
        {
            get { return s_singleton; }
        }

        #region Actions

        // *********** Additional rules ***********
        public string ChkNumericVarNonsubDecl(bool bConstDefn)
        {
            // Null means numeric non-sub declarations raise no error at Extended level, whether or
            // not they are constant definitions.
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkTimeVarForbiddenScope
        {
            // This key matches the one that ChkTimeVarGlobalNonIO returns for non-constant
            // globals.
            get { return "V56_ext_TimeOnlyConstFbInOrInternal_XMustBeCIV"; }
        }
        // *********** Additional rules ***********
        public string ChkTimeVarGlobalAtIO()
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkTimeVarGlobalNonIO(bool bConstDefn)
        {
            // Example: a constant time definition (true) gives null, and a non-constant one
            // (false) gives the key.
            string result = bConstDefn ? null : "V56_ext_TimeOnlyConstFbInOrInternal_XMustBeCIV";

            return result;
        }
        // *********** Additional rules ***********
        public string ChkTimeVarLocal(bool bConstDefn)
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkTimeVarAccessOutput(bool bConstDefn)
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkTimeVarAccessInput(bool bAssignConst)
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkWordVarForbiddenScope
        {
            // Null signals that no word-variable scope is forbidden at this level.
            get { return null; }
        }
        // *********** Additional rules ***********
        public string ChkWordVarGlobalAtIO(bool bAtOut)
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkWordVarGlobalNonIO(bool bConstDefn)
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkWordVarLocal(bool bConstDefn)
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkWordVarOwnInput()
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkWordVarAccessInput()
        {
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkByteDwordVarNonsubDecl(bool bAtIO)
        {
            // The result is null with or without an I/O location, so BYTE and DWORD declarations
            // pass here at Extended level.
            string result = null;

            return result;
        }
        // *********** Additional rules ***********
        public string ChkByteDwordVarAccessSub()
        {
            // Sub-access to BYTE and DWORD variables also raises no error at this level.
            string result = null;

            return result;
        }

        #endregion

        private static ISubsetVarTypes s_singleton = new ExtendedVarTypes();
    }
}
