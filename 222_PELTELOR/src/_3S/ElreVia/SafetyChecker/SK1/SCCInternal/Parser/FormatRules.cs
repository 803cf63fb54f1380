/*
 * Static predicates that decide whether a value decoded from a safety object is one the checker
 * recognizes. GenericIsKnownCode works on any enum through its string form and rejects two
 * placeholder members. The switch-based methods accept an explicit list of members per enum and
 * return false for everything else. A member added to one of these enums therefore counts as
 * unknown until it is also listed here. The section readers call these predicates and report
 * unknown codes through ObjectFormatChecker.
 */
using System;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// SafetyObject format checker and rules for acknowledgement of not covered format definitions
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class FormatRules
    {
        /// <summary>
        /// Relies on Enum.ToString giving the member name for a defined value but the bare number
        /// for an undefined one. For example, an undefined value 200 becomes "200", whose first
        /// character is not a letter, so the result is false; a negative value starts with '-' and
        /// fails the same way. A defined name still fails if it equals the name of
        /// TypeClass.UserdefType or SafetyUseage.MASK.
        /// </summary>
        internal static bool GenericIsKnownCode(object enumval)
        {
            string stEnumVal = enumval.ToString();
            bool bEnumTag = Char.IsLetter(stEnumVal[0]);
            // The two name strings are static readonly fields set by initializers, so they are
            // filled in before this line reads them, even though they are declared at the end of
            // the class.
            bool bIsNoInvalid = ((bEnumTag)&&(stEnumVal != ENUMNONVAL_USERDEFTYPE)&&(stEnumVal != ENUMNONVAL_USAGEMASK));
            return bIsNoInvalid;
        }

        /// <summary>
        /// Whitelist of opcodes. MyReadCodeLine reports any opcode outside this list as an unknown
        /// Opcodes code, unless the instruction is commented out.
        /// </summary>
        internal static bool IsKnownOpCode(SafetyOpCodes op)
        {
            bool bKnown;

            switch (op)
            {
                case SafetyOpCodes.EndOfCode: //+
                case SafetyOpCodes.NetworkHead: //+
                case SafetyOpCodes.Label: //+
                case SafetyOpCodes.CondReturn: //+
                case SafetyOpCodes.CondJump: //+
                case SafetyOpCodes.PushVal: //+
                case SafetyOpCodes.PushAdr: //+
                case SafetyOpCodes.PushVar: //+
                case SafetyOpCodes.CopyVar: //+
                case SafetyOpCodes.PopVar: //+
                case SafetyOpCodes.CallPou: //+
                case SafetyOpCodes.IecNot: //+
                case SafetyOpCodes.IecAnd: //+
                case SafetyOpCodes.IecOr: //+
                case SafetyOpCodes.IecXor: //+
                case SafetyOpCodes.IecAdd: //+
                case SafetyOpCodes.IecSub: //+
                case SafetyOpCodes.IecMul: //+
                case SafetyOpCodes.IecDiv: //+
                case SafetyOpCodes.IecSel: //+
                case SafetyOpCodes.MuxIf: //+
                case SafetyOpCodes.MuxEnd: //+
                case SafetyOpCodes.Eq: //+
                case SafetyOpCodes.Ne: //+
                case SafetyOpCodes.Lt: //+
                case SafetyOpCodes.Le: //+
                case SafetyOpCodes.Gt: //+
                case SafetyOpCodes.Ge: //+
                case SafetyOpCodes.ToBool: //+
                case SafetyOpCodes.NormVal: //+
                case SafetyOpCodes.ChkVal: //+
                case SafetyOpCodes.EmptyPin: //+
                case SafetyOpCodes.CallBegin: //+
                case SafetyOpCodes.CallEnd: //+
                case SafetyOpCodes.ErrOp: //+

                // Crc, Title and Comment entries are accepted inside a code section just like
                // executable opcodes.
                case SafetyOpCodes.Crc: //+ also allow comment and title in code
                case SafetyOpCodes.Title: //+
                case SafetyOpCodes.Comment: //+
                    bKnown = true;
                    break;

                default:
                    bKnown = false;
                    break;
            }
            return bKnown;
        }

        /// <summary>
        /// Accepts only the listed variable scope kinds; any other ScopeBase value returns false.
        /// </summary>
        internal static bool IsKnownScopeBase(ScopeBase sb)
        {
            bool bKnown;

            switch (sb)
            {
                case ScopeBase.VAR_STATIC:
                case ScopeBase.VAR_EXTERNAL:
                case ScopeBase.VAR:
                case ScopeBase.VAR_INPUT:
                case ScopeBase.VAR_OUTPUT:
                case ScopeBase.VAR_IN_OUT:
                case ScopeBase.VAR_SUB:
                case ScopeBase.VAR_GLOBAL:
                case ScopeBase.VAR_GLOBAL_OUTSIGN:
                    bKnown = true;
                    break;

                default:
                    bKnown = false;
                    break;
            }
            return bKnown;
        }

        internal static bool IsKnownScopeModifier(ScopeModifier mod)
        {
            bool bKnown;

            switch (mod)
            {
                case ScopeModifier.NORMAL:
                case ScopeModifier.CONSTANT:
                case ScopeModifier.IOIN:
                case ScopeModifier.IOOUT:
                case ScopeModifier.IOAPI:
                case ScopeModifier.SYSONLY:
                    bKnown = true;
                    break;

                default:
                    bKnown = false;
                    break;
            }
            return bKnown;
        }

        /// <summary>
        /// Accepts only elementary types, each paired with its SAFE variant; user-defined and all
        /// other type classes return false.
        /// </summary>
        internal static bool IsKnownAndPredefType(TypeClass tc)
        {
            bool bKnown;

            switch (tc)
            {
                case TypeClass.BOOL:
                case TypeClass.SAFEBOOL:

                case TypeClass.BYTE:
                case TypeClass.SAFEBYTE:
                case TypeClass.WORD:
                case TypeClass.SAFEWORD:
                case TypeClass.INT:
                case TypeClass.SAFEINT:
                case TypeClass.DWORD: 
                case TypeClass.SAFEDWORD:

                case TypeClass.TIME:
                case TypeClass.SAFETIME:

                case TypeClass.DINT:
                case TypeClass.SAFEDINT:
                    bKnown = true;
                    break;

                default:
                    bKnown = false;
                    break;
            }
            return bKnown;
        }

        /// <summary>
        /// Cached names of the two members that GenericIsKnownCode treats as non-values even though
        /// they begin with a letter.
        /// </summary>
        private static readonly string ENUMNONVAL_USAGEMASK = SafetyUseage.MASK.ToString();
        private static readonly string ENUMNONVAL_USERDEFTYPE = TypeClass.UserdefType.ToString();
    }
}
