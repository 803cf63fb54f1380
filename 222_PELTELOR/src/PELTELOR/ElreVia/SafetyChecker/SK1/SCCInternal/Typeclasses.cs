/*
 * Static helpers that classify TypeClass values and map between their standard and safe variants
 * by bit tests. Predefined types are all classes except UserdefType and UnresolvedVarRef. For
 * them, bit 0 is read as the safe marker and bits 5 to 7 are compared for conversions. Classes
 * that are not predefined pass through ToStandard and ToSafe unchanged and never count as safe.
 */
using System;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    /// <summary>
    /// Defines checks and transformations of in-parse use of TypeClass.
    /// The class is static: no instances, only a set of constants and static methods
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal static class Typeclasses
    {
        //  special symbolic constants
        //

        internal const string TYPENAME_UNRESOLVED_VARREF = "(unresolved)";


        //  static methods:
        //

        //  test class information about a type
        //

        internal static bool IsPredefType(TypeClass tc)
        {
            bool bIs = tc != TypeClass.UserdefType && tc != TypeClass.UnresolvedVarRef;
            return bIs;
        }


        internal static bool ConversionPreservesBits(TypeClass tcFrom, TypeClass tcTo)
        {
            //  requires: predefined types
            if (!IsPredefType(tcFrom))
            {
                throw new ArgumentOutOfRangeException("tcFrom");
            }
            if (!IsPredefType(tcTo))
            {
                throw new ArgumentOutOfRangeException("tcTo");
            }

            // Masks both classes to bits 5 to 7 and allows the conversion when the source part is
            // not above the target part. Example: 0x90 to 0xA0 compares 0x80 with 0xA0 and returns
            // true, and the reverse returns false. Arguments that are not predefined throw
            // ArgumentOutOfRangeException.
            int iS = (int)tcFrom & (int)224;
            int iL = (int)tcTo & (int)224;
            bool bPreservesBits = iS <= iL;
            return bPreservesBits;
        }


        internal static TypeClass ToStandard(TypeClass tc)
        {
            TypeClass tcStd;
            if (!IsPredefType(tc))
            {
                tcStd = tc;
            }
            else
            {
                // Clears bit 0, so 0x91 becomes 0x90 and 0x90 stays 0x90.
                tcStd = tc & (TypeClass)0xFE;
            }
            return tcStd;
        }


        internal static TypeClass ToSafe(TypeClass tc)
        {
            TypeClass tcSafe;
            if (!IsPredefType(tc))
            {
                tcSafe = tc;
            }
            else
            {
                // ORs the bits of SAFEBOOL into the standard form of the class.
                tcSafe = ToStandard(tc) | TypeClass.SAFEBOOL;
            }
            return tcSafe;
        }


        internal static TypeClass SafetyGenericBool(TypeClass tcGuard)
        {
            TypeClass tcBool = IsSafe(tcGuard) ? TypeClass.SAFEBOOL : TypeClass.BOOL;
            return tcBool;
        }


        internal static TypeClass SafetyGeneric(TypeClass tcGuard, TypeClass tc)
        {
            // Takes its safety from the guard, not from tc: a safe guard makes the result safe,
            // and any other guard makes it standard.
            TypeClass tcSafety = IsSafe(tcGuard) ? ToSafe(tc) : ToStandard(tc);
            return tcSafety;
        }


        internal static bool IsSafe(TypeClass tc)
        {
            bool bIsSafe;
            if (!IsPredefType(tc))
            {
                bIsSafe = false;
            }
            else
            {
                bIsSafe = (0 != ((int)tc & 0x1));
            }
            return bIsSafe;
        }


        //

        internal static bool IsAnyBoolean(TypeClass tc)
        {
            // Comparing the standard form lets the safe and standard variants both match.
            tc = ToStandard(tc);

            bool bIsAnyBoolean = tc == TypeClass.BOOL;
            return bIsAnyBoolean;
        }


        internal static bool IsAnyTime(TypeClass tc)
        {
            tc = ToStandard(tc);
            bool bIsAnyTime = tc == TypeClass.TIME;
            return bIsAnyTime;
        }


        internal static bool IsAnyMagnitude(TypeClass tc)
        {
            tc = ToStandard(tc);            
            // TIME counts as a magnitude along with INT and DINT, but IsSigned below does not
            // include it.
            bool bIsMagnitude = TypeClass.INT == tc || TypeClass.DINT == tc || TypeClass.TIME == tc;
            return bIsMagnitude;
        }


        internal static bool IsSigned(TypeClass tc)
        {
            tc = ToStandard(tc);
            bool bIsSigned = (tc == TypeClass.INT || tc == TypeClass.DINT);
            return bIsSigned;
        }
    }
}
