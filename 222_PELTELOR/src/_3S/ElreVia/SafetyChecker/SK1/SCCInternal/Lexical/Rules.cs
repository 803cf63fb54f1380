/*
 * Holds the lexical and value predicates behind the Checker wrappers and the conversion rules.
 * Each identifier test runs the same chain: IEC form, then a leading-underscore system-only
 * prefix, then reserved-name lookup. The first failing test decides the error key returned through
 * the out parameter, and a null key means success or, for object names, a malformed name. The
 * safety code level switches individual tests on or off. Value predicates check inclusive numeric
 * ranges per type class and decide which types PLCopen subsets allow in values and conversions.
 */
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.IEC;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.SafetyKeys;
using PELTELOR.ElreVia.Output;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical
{
    [ConditionalActivateMessages("AP.Safety")]
    static class Rules
    {
        #region Constants

        private const char CH_UNDERSCORE = '_';
        private const string ST_DOUBLE_UNDERSCORE = "__";
        private const char DIGIT_MIN = '0';
        private const char DIGIT_MAX = '9';

        private const char LOWER_MIN = 'a';
        private const char LOWER_MAX = 'z';
        private const char UPPER_MIN = 'A';
        private const char UPPER_MAX = 'Z';

        /// <summary>
        /// Bounds are inclusive and held as long so that the DWORD and TIME maximum of 4294967295
        /// fits above the int range.
        /// </summary>
        private const long BOOL_MIN = 0;
        private const long BOOL_MAX = 1;
        private const long BYTE_MIN = 0;
        private const long BYTE_MAX = 255;
        private const long INT_MIN = -32768;
        private const long INT_MAX = 32767;
        private const long WORD_MIN = 0;
        private const long WORD_MAX = 65535;
        private const long DINT_MIN = -2147483648;
        private const long DINT_MAX = 2147483647;
        private const long DWORD_MIN = 0;
        private const long DWORD_MAX = 4294967295;
        private const long TIME_MIN = 0;
        private const long TIME_MAX = 4294967295;
        #endregion

        #region Some checks

        #region Checks for identifiers

        /// <summary>
        /// Example: "_x" passes the form check, since a leading underscore is allowed and the name
        /// ends in a letter, so it fails as system-only with key L02.
        /// </summary>
        internal static bool IsVarOrLabelIdentifier(string st, string errkeyXNotIdent, out string errkeyXNotValid)
        {
            if (st == null)
                throw new ArgumentNullException("st");
            if (errkeyXNotIdent == null)
                throw new ArgumentNullException("errkeyXNotIdent");
            if (!MyIsFormOfIecIdentifier(st))
            {
                errkeyXNotValid = errkeyXNotIdent;
                return false;
            }
            //if it is form of an IEC identifier, but contains specific beginning reserved for code checker
            if (MyIsSysonlyIdent(st))
            {
                errkeyXNotValid = "L02_s3s_IdentXOnlySystemUse";
                return false;
            }
            // Which reserved category matched is ignored; type, FB and other reserved names all
            // map to one shared key.
            string errkeyDummy;
            if (ReservedNames.ClassifyReservedElementaryTypeName(st, out errkeyDummy)
                || ReservedNames.ClassifyReservedFbName(st, out errkeyDummy)
                || ReservedNames.ClassifyReservedOther(st, out errkeyDummy))
            {
                errkeyXNotValid = "L03ac_L04_L10_L12_ReservedXUsedAsIdentifier";
                return false;
            }
            errkeyXNotValid = null;
            return true;
        }

        /// <summary>
        /// FB reference names are not checked against reserved FB names, unlike variables and
        /// labels.
        /// </summary>
        internal static bool IsFbrefIdentifier(SafetyCodeLevel level, string st, string errkeyXNotIdent, out string errkeyXNotValid)
        {
            if (st == null)
                throw new ArgumentNullException("st");
            if (errkeyXNotIdent == null)
                throw new ArgumentNullException("errkeyXNotIdent");

            // bnofbs is true for every level except Basic and Extended, and it disables the
            // system-only check.
            bool bnofbs = level != SafetyCodeLevel.Basic && level != SafetyCodeLevel.Extended;

            if (!MyIsFormOfIecIdentifier(st))
            {
                errkeyXNotValid = errkeyXNotIdent;
                return false;
            }

            //if it is form of an IEC identifier, but contains specific beginning reserved for code checker
            if (!bnofbs && MyIsSysonlyIdent(st))
            {
                errkeyXNotValid = "L02_s3s_IdentXOnlySystemUse";
                return false;
            }

            string errkeyDummy;
            if (ReservedNames.ClassifyReservedElementaryTypeName(st, out errkeyDummy)
                || ReservedNames.ClassifyReservedOther(st, out errkeyDummy))
            {
                errkeyXNotValid = "L03ac_L04_L10_L12_ReservedXUsedAsIdentifier";
                return false;
            }
            errkeyXNotValid = null;
            return true;
        }

        /// <summary>
        /// A malformed name returns a null key rather than a caller key, which Checker turns into
        /// an exception. At Implicit level the form check is skipped entirely.
        /// </summary>
        internal static bool IsObjnameIdentifier(SafetyCodeLevel level, string st, out string errkeyXNotValid)
        {
            if (st == null)
                throw new ArgumentNullException("st");

            // bnoscoped drops the system-only and reserved-FB-name checks for levels other than
            // Basic and Extended.
            bool bnosyponly = level == SafetyCodeLevel.Implicit;
            bool bnoscoped = level != SafetyCodeLevel.Basic && level != SafetyCodeLevel.Extended;

            if (!bnosyponly && !MyIsFormOfIecIdentifier(st))
            {
                errkeyXNotValid = null;
                return false;
            }

            //if it is form of an IEC identifier, but contains specific beginning reserved for code checker
            if (!bnoscoped && MyIsSysonlyIdent(st))
            {
                errkeyXNotValid = "L02_s3s_IdentXOnlySystemUse";
                return false;
            }

            string errkeyDummy;
            if (ReservedNames.ClassifyReservedElementaryTypeName(st, out errkeyDummy)
                || (!bnoscoped && ReservedNames.ClassifyReservedFbName(st, out errkeyDummy))
                || ReservedNames.ClassifyReservedOther(st, out errkeyDummy))
            {
                // Object names use their own reserved-name key, distinct from the identifier key.
                errkeyXNotValid = "L03b_L04_ReservedXUsedAsObjectname";
                return false;
            }

            errkeyXNotValid = null;
            return true;
        }

        /// <summary>
        /// Any leading underscore counts; a lone "_" never reaches this test because it fails the
        /// form check on its last character.
        /// </summary>
        private static bool MyIsSysonlyIdent(string st)
        {
            return st.StartsWith("_");
        }

        /// <summary>
        /// The length test comes first so that st[0] is safe on empty input. Examples: "a_b1"
        /// passes, "1a" fails the front test, "a_" fails the back test and "a__b" fails the
        /// double-underscore test.
        /// </summary>
        private static bool MyIsFormOfIecIdentifier(string st)
        {
            return st.Length != 0
                && MyIsIecIdentifierFront(st[0])
                && MyIsIecIdentifierBack(st[st.Length - 1])
                && Array.TrueForAll(st.ToCharArray(), new Predicate<char>(MyIsIecIdentChar))
                && !st.Contains(ST_DOUBLE_UNDERSCORE);
        }
        /// <summary>
        /// Only ASCII letters, digits and underscore qualify, so accented or other non-ASCII
        /// letters are rejected.
        /// </summary>
        private static bool MyIsIecIdentChar(char c)
        {
            return
                        (LOWER_MIN <= c && c <= LOWER_MAX)
                        || (UPPER_MIN <= c && c <= UPPER_MAX)
                        || (DIGIT_MIN <= c && c <= DIGIT_MAX)
                        || c == CH_UNDERSCORE;
        }
        private static bool MyIsIecIdentifierFront(char c)
        {
            return (LOWER_MIN <= c && c <= LOWER_MAX)
                || (UPPER_MIN <= c && c <= UPPER_MAX)
                || c == CH_UNDERSCORE;
        }
        private static bool MyIsIecIdentifierBack(char c)
        {
            return (LOWER_MIN <= c && c <= LOWER_MAX)
                || (UPPER_MIN <= c && c <= UPPER_MAX)
                || (DIGIT_MIN <= c && c <= DIGIT_MAX);
        }
        #endregion

        #region Checks for values

        /// <summary>
        /// The raw table value is 32-bit. For signed types it widens to long with sign extension.
        /// Unsigned types are first reinterpreted through uint, so bits 0xFFFFFFFF read as
        /// 4294967295 instead of -1. Example: raw -1 is in range for INT but becomes 4294967295 and
        /// is out of range for BYTE.
        /// </summary>
        internal static bool IsTableValueInRange(int rawvalue, TypeClass tc)
        {
            if (Typeclasses.IsSigned(tc))
                return IsUserValueInRange(rawvalue, tc);

            long dummycast = (uint)rawvalue;
            return IsUserValueInRange(dummycast, tc);
        }

        /// <summary>
        /// A type class outside the listed cases throws InternalLogicErrorException, so callers
        /// must pass only these elementary types.
        /// </summary>
        internal static bool IsUserValueInRange(long signextval, TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.BOOL:
                case TypeClass.SAFEBOOL:
                    return signextval >= BOOL_MIN && signextval <= BOOL_MAX;
                case TypeClass.BYTE:
                case TypeClass.SAFEBYTE:
                    return signextval >= BYTE_MIN && signextval <= BYTE_MAX;
                case TypeClass.INT:
                case TypeClass.SAFEINT:
                    return signextval >= INT_MIN && signextval <= INT_MAX;
                case TypeClass.WORD:
                case TypeClass.SAFEWORD:
                    return signextval >= WORD_MIN && signextval <= WORD_MAX;
                case TypeClass.DINT:
                case TypeClass.SAFEDINT:
                    return signextval >= DINT_MIN && signextval <= DINT_MAX;
                case TypeClass.DWORD:
                case TypeClass.SAFEDWORD:
                    return signextval >= DWORD_MIN && signextval <= DWORD_MAX;
                case TypeClass.TIME:
                case TypeClass.SAFETIME:
                    return signextval >= TIME_MIN && signextval <= TIME_MAX;
                default:
                    throw new InternalLogicErrorException(CodesClass.PredefTypes);
            }
        }

        /// <summary>
        /// With both flags false, the BYTE and DWORD families are rejected, leaving the strict set.
        /// </summary>
        internal static bool StrictPlcopenValueTypeAllowed(TypeClass tc)
        {
            return PlcopenValueTypeAllowed(false, false, tc);
        }
        /// <summary>
        /// BYTE and DWORD families, safe or not, are allowed only for initial values at Extended
        /// level; any unlisted type is refused.
        /// </summary>
        internal static bool PlcopenValueTypeAllowed(bool bInitval, bool bExtended, TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.BOOL:
                case TypeClass.INT:
                case TypeClass.WORD:
                case TypeClass.TIME:
                case TypeClass.DINT:
                case TypeClass.SAFEBOOL:
                case TypeClass.SAFEINT:
                case TypeClass.SAFEWORD:
                case TypeClass.SAFETIME:
                case TypeClass.SAFEDINT:
                    return true;
                case TypeClass.BYTE:
                case TypeClass.DWORD:
                case TypeClass.SAFEBYTE:
                case TypeClass.SAFEDWORD:
                    return bInitval && bExtended;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Basic level forbids every conversion, and any level other than Basic or Extended allows
        /// every conversion with a null key.
        /// </summary>
        internal static bool PlcopenAllowsConversion(SafetyObjectType otype, SafetyCodeLevel level, TypeClass tcIn, TypeClass tcOut, out string errkeyOpX)
        {
            string errkeyDummy;
            Encode encDummy;
            switch (level)
            {
                case SafetyCodeLevel.Basic:
                    errkeyOpX = "L41_bas_NoOpX_OnlyAndOr";
                    return false;
                case SafetyCodeLevel.Extended:
                    // Identity conversions and any conversion touching a safe type are refused
                    // outright.
                    if (tcIn == tcOut || Typeclasses.IsSafe(tcIn) || Typeclasses.IsSafe(tcOut))
                    {
                        errkeyOpX = "L40_OpXNotAllowed";
                        return false;
                    }
                    // At least one side must be in the strict set. A non-strict input needs a
                    // bit-preserving conversion, and a non-strict output must not receive a
                    // boolean input. Example: BYTE to WORD passes only if
                    // ConversionPreservesBits(BYTE, WORD) holds.
                    if (!(    (StrictPlcopenValueTypeAllowed(tcIn) || StrictPlcopenValueTypeAllowed(tcOut))
                        && (StrictPlcopenValueTypeAllowed(tcIn) || Typeclasses.ConversionPreservesBits(tcIn, tcOut))
                        && (StrictPlcopenValueTypeAllowed(tcOut) || !Typeclasses.IsAnyBoolean(tcIn))
                        ))
                    {
                        errkeyOpX = "L40_OpXNotAllowed";
                        return false;
                    }
                    // A non-strict input type additionally requires that the object type admits a
                    // normal VAR_EXTERNAL scope and that the type can be imported as an IOIN
                    // global. The scope error keys from these calls are discarded in favour of
                    // L42.
                    if (!StrictPlcopenValueTypeAllowed(tcIn)
                        && (!RestrictScopes.IsBaseScopeAllowed(ScopeBase.VAR_EXTERNAL, otype, level, out errkeyDummy, out encDummy)
                            || !RestrictModifiers.IsScopeModifierAllowed(ScopeBase.VAR_EXTERNAL, ScopeModifier.NORMAL, level, out errkeyDummy, out encDummy)
                            || !Plcopen.PredeftypeAllowsExtendedImportOfGlobal(ScopeModifier.IOIN, tcIn)))
                    {
                        errkeyOpX = "L42_s3s_ConvXOnlyInExtProg";
                        return false;
                    }
                    // The same requirement applies to a non-strict output type, tested against
                    // IOOUT.
                    if (!StrictPlcopenValueTypeAllowed(tcOut)
                        && (!RestrictScopes.IsBaseScopeAllowed(ScopeBase.VAR_EXTERNAL, otype, level, out errkeyDummy, out encDummy)
                            || !RestrictModifiers.IsScopeModifierAllowed(ScopeBase.VAR_EXTERNAL, ScopeModifier.NORMAL, level, out errkeyDummy, out encDummy)
                            || !Plcopen.PredeftypeAllowsExtendedImportOfGlobal(ScopeModifier.IOOUT, tcOut)))
                    {
                        errkeyOpX = "L42_s3s_ConvXOnlyInExtProg";
                        return false;
                    }
                    errkeyOpX = null;
                    return true;
                default:
                    errkeyOpX = null;
                    return true;
            }
        }
        #endregion
        #endregion
    }
}
