/*
 * Wraps the lexical predicates of Rules with error reporting. Each identifier check asks Rules for
 * a validity flag and an error key. On failure it passes that key and the offending text to the
 * Reporter at the given position and returns false. The value check looks up a table entry by ID
 * and reports an overflow when the entry's raw binary lies outside its type's range. At Basic and
 * Extended level it can also report that the entry's type is not allowed. A null Reporter,
 * position or table throws ArgumentNullException before any check runs.
 */
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.Output;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical
{
    [ConditionalActivateMessages("AP.Safety")]
    static class Checker
    {
        #region Some frequent checks

        /// <summary>
        /// The caller-supplied errkeyXNotIdent becomes the reported key only when st is not shaped
        /// like an IEC identifier; otherwise Rules picks a more specific key for system-only or
        /// reserved names.
        /// </summary>
        internal static bool CheckFbrefIdentifier(SafetyCodeLevel level, string st, Reporter rep, IPositionProvider pos, string errkeyXNotIdent)
        {
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (pos == null)
                throw new ArgumentNullException("pos");

            bool bok;
            string errkeyXNotValid;

            bool objnameValid = Rules.IsFbrefIdentifier(level, st, errkeyXNotIdent, out errkeyXNotValid);

            if (!objnameValid)
            {
                // The error key comes from Rules, and st is passed as the message argument that
                // fills the key's X placeholder.
                rep.UserError(pos, errkeyXNotValid, st);
                bok = false;
            }

            else bok = true;

            return bok;
        }

        /// <summary>
        /// Unlike the other identifier checks, there is no caller key for a malformed name, because
        /// Rules returns a null key in that case. A null key becomes an ObjectEncodingException
        /// carrying encErrNotIdent instead of a user error.
        /// </summary>
        internal static bool CheckObjnameIdentifier(SafetyCodeLevel level, string st, Reporter rep, IPositionProvider ppObjname, Diagnosis.Encode encErrNotIdent)
        {
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (ppObjname == null)
                throw new ArgumentNullException("ppObjname");

            bool bok;
            string errkeyXNotValid;

            bool objnameValid = Rules.IsObjnameIdentifier(level, st, out errkeyXNotValid);

            if (!objnameValid)
            {
                // Rules yields a null key only when the IEC form check fails, and it runs that
                // check only at levels other than Implicit.
                if (errkeyXNotValid == null)
                    throw new ObjectEncodingException(encErrNotIdent, 0);

                rep.UserError(ppObjname, errkeyXNotValid, st);
                bok = false;
            }

            else bok = true;

            return bok;
        }

        internal static bool CheckVarOrLabelIdentifier(string st, Reporter rep, IPositionProvider pos, string errkeyXNotIdent)
        {
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (pos == null)
                throw new ArgumentNullException("pos");

            bool bok;
            string errkeyXNotValid;

            bool identValid = Rules.IsVarOrLabelIdentifier(st, errkeyXNotIdent, out errkeyXNotValid);

            if (!identValid)
            {
                rep.UserError(pos, errkeyXNotValid, st);
                bok = false;
            }

            else bok = true;

            return bok;
        }

        /// <summary>
        /// For a literal in code, bInitval is false, so BYTE and DWORD families are rejected even
        /// at Extended level.
        /// </summary>
        internal static void CheckCodeLitvalLegalAndAllowed(SafetyCodeLevel level, int valID, IValueTable tab, Reporter rep, IPositionProvider pos)
        {
            CheckValueLegalAndAllowed(false, true, level, valID, tab, rep, pos);
        }

        /// <summary>
        /// The range and type checks are independent, so one value can produce two errors. Passing
        /// bCheckIfTypeAllowed false suppresses only the type error. Levels other than Basic and
        /// Extended get only the range check.
        /// </summary>
        internal static void CheckValueLegalAndAllowed(bool bInitval, bool bCheckIfTypeAllowed, SafetyCodeLevel level, int valID, IValueTable tab, Reporter rep, IPositionProvider pos)
        {
            if (tab == null)
                throw new ArgumentNullException("tab");
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (pos == null)
                throw new ArgumentNullException("pos");

            // Example: a BYTE entry whose binary is 300 fails the 0..255 range and is reported
            // with its string form and type.
            if (!Rules.IsTableValueInRange(tab.GetValueBinary(valID), tab.GetValueType(valID)))
                rep.UserError(pos, "L34_LMMConstantXOverflowTypeY",
                    tab.GetValueStringRepresentation(valID), tab.GetValueType(valID));

            switch (level)
            {
                case SafetyCodeLevel.Basic:
                case SafetyCodeLevel.Extended:
                    // Example: a DWORD literal at Extended level with bInitval false is not
                    // allowed and is reported, while the same DWORD as an initial value passes.
                    if (!Rules.PlcopenValueTypeAllowed(bInitval, level == SafetyCodeLevel.Extended, tab.GetValueType(valID)))
                    {
                        if (bCheckIfTypeAllowed)
                            rep.UserError(pos, "L31_plcopen_ConstantXTypeYNotAllowed",
                                tab.GetValueStringRepresentation(valID), tab.GetValueType(valID));
                    }
                    break;
            }
        }

        #endregion
    }
}
