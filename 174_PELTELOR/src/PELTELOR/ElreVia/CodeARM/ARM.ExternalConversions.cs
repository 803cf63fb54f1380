/*
 * Decides, for one type conversion in the ARM back end, whether generated code must call a runtime
 * helper instead of converting inline, and if so which helper and which type class to pass with
 * it. NeedsExternalFunctionCall branches first on the source type class (string, wide string or
 * anything else), then on the target, and inside the numeric paths on the source again. Each
 * branch that needs a helper sets stFunctionName to a CGConstants entry and returns true. Is64Bit
 * groups LWord, LInt, ULInt and LTime so that all four select the 64-bit helpers. Results also
 * depend on the instance's version flags and on bFPU, so one conversion can need a helper on one
 * target and not on another.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
    #region Backend interfaces
    public partial class ARM
    {
        #region implementation of IRiscBackEnd

        /// <summary>
        /// Returns true when conv needs a helper. The ref parameters are outputs: stFunctionName
        /// names the helper, and tcWithType is the type class passed with it, or TypeClass.None
        /// when the helper name alone fixes both sides, as for String to Real.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass tcFrom = conv.From;
            TypeClass tcTo = conv.To;
            // An identity conversion returns false before the outputs are reset, so the caller's
            // stFunctionName and tcWithType come back unchanged; every later path resets them
            // first.
            if (tcFrom == tcTo)
                return false;       // no support necessary

            // After this reset, every later false return leaves an empty name and None. Helpers
            // named for one fixed type pair also leave tcWithType at None.
            stFunctionName = String.Empty;
            tcWithType = TypeClass.None;

            switch (tcFrom)
            {
                // string
                case TypeClass.String:
                    switch (tcTo)
                    {
                        // The two float targets and WString have dedicated helpers, so tcWithType
                        // stays None.
                        case TypeClass.Real: stFunctionName = CGConstants.string_to_real32; return true;
                        case TypeClass.LReal: stFunctionName = CGConstants.string_to_real64; return true;
                        case TypeClass.WString: stFunctionName = CGConstants.string_to_wstring; return true;

                        // All four 64-bit targets share one helper and the target goes in
                        // tcWithType; e.g. String to LInt gives string_to_any64 with tcWithType
                        // LInt.
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any64;
                            return true;

                        // Every other target falls to the 32-bit generic helper with the target
                        // type attached, so a string source never returns false here.
                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any32;
                            return true;
                    }
                // wstring
                case TypeClass.WString:
                    // Mirrors the string branch with the wide-string helpers, and likewise never
                    // returns false.
                    switch (tcTo)
                    {
                        case TypeClass.Real: stFunctionName = CGConstants.wstring_to_real32; return true;
                        case TypeClass.LReal: stFunctionName = CGConstants.wstring_to_real64; return true;
                        case TypeClass.String: stFunctionName = CGConstants.wstring_to_string; return true;

                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any64;
                            return true;

                        default:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any32;
                            return true;
                    }
                //
                default:
                    // The source is neither string type; the target is examined next, and string
                    // targets are the only ones that always get a helper.
                    switch (tcTo)
                    {
                        // to string
                        case TypeClass.String:
                            // For string targets the helper depends on the source, and tcWithType
                            // carries the source type rather than the target.
                            switch (tcFrom)
                            {
                                case TypeClass.Real:
                                    // A Real source has its own 32-bit formatter only when
                                    // bVersionGreaterEqualV3204 is set; otherwise it jumps into
                                    // the LReal case, so Real to String then calls
                                    // real64_to_string with tcWithType Real.
                                    if (bVersionGreaterEqualV3204)
                                    {
                                        tcWithType = tcFrom;
                                        // The newer formatter is picked when either
                                        // bVersionGreaterEqualV35000 or bVersionGreaterEqualV34570
                                        // is set; real32_to_string is used only when both are
                                        // false.
                                        if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
                                        {
                                            stFunctionName = CGConstants.new_real32_to_string;
                                        }
                                        else
                                        {
                                            stFunctionName = CGConstants.real32_to_string;
                                        }
                                        return true;
                                    }
                                    goto case TypeClass.LReal;
                                case TypeClass.LReal:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_string;
                                    return true;

                                // 64-bit sources use the 64-bit formatter; LTime keeps its own
                                // class here instead of being passed as LWord as in the numeric
                                // paths below.
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_string;
                                    return true;

                                // Any other source, such as a 32-bit integer, uses the 32-bit
                                // formatter with the source type attached.
                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_string;
                                    return true;
                            }
                        //
                        // to wstring
                        case TypeClass.WString:
                            // Same selection as the string-target branch above, using the
                            // wide-string helpers.
                            switch (tcFrom)
                            {
                                case TypeClass.Real:
                                    if (bVersionGreaterEqualV3204)
                                    {
                                        tcWithType = tcFrom;
                                        if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
                                        {
                                            stFunctionName = CGConstants.new_real32_to_wstring;
                                        }
                                        else
                                        {
                                            stFunctionName = CGConstants.real32_to_wstring;
                                        }
                                        return true;
                                    }
                                    goto case TypeClass.LReal;
                                case TypeClass.LReal:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_wstring;
                                    return true;

                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_wstring;
                                    return true;

                                default:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_wstring;
                                    return true;
                            }
                        //
                        default:
                            // Neither side is a string type. Float to 64-bit and 64-bit to float
                            // always need a helper here, while the other float cases depend on
                            // bFPU.
                            switch (tcFrom)
                            {
                                // from lreal
                                case TypeClass.LReal:
                                    switch (tcTo)
                                    {
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                        case TypeClass.LTime:
                                            // LTime is handed to the helper as LWord; LWord, LInt
                                            // and ULInt pass through as themselves.
                                            if (tcTo == TypeClass.LTime)
                                                tcWithType = TypeClass.LWord;
                                            else
                                                tcWithType = tcTo;

                                            stFunctionName = CGConstants.real64_to_any64;
                                            return true;

                                        case TypeClass.Real:
                                            // Narrowing to Real uses real64_to_real32 only when
                                            // bFPU(TypeClass.LReal) returns false; otherwise no
                                            // helper is needed and the method returns false.
                                            if (!bFPU(TypeClass.LReal))
                                            {
                                                stFunctionName = CGConstants.real64_to_real32;
                                                return true;
                                            }
                                            return false;

                                        // Any other target, e.g. a 32-bit integer, gets
                                        // real64_to_any32 with the target type, under the same
                                        // bFPU(TypeClass.LReal) test.
                                        default:
                                            if (!bFPU(TypeClass.LReal))
                                            {
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real64_to_any32;
                                                return true;
                                            }
                                            return false;
                                    }
                                // from real
                                case TypeClass.Real:
                                    switch (tcTo)
                                    {
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                        case TypeClass.LTime:
                                            if (tcTo == TypeClass.LTime)
                                                tcWithType = TypeClass.LWord;
                                            else
                                                tcWithType = tcTo;

                                            stFunctionName = CGConstants.real32_to_any64;
                                            return true;

                                        // Widening to LReal is tested with bFPU(TypeClass.LReal),
                                        // the target's class, not the source's.
                                        case TypeClass.LReal:
                                            if (!bFPU(TypeClass.LReal))
                                            {
                                                stFunctionName = CGConstants.real32_to_real64;
                                                return true;
                                            }
                                            return false;

                                        default:
                                            // The 32-bit targets are tested with
                                            // bFPU(TypeClass.Real).
                                            if (!bFPU(TypeClass.Real))
                                            {
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real32_to_any32;
                                                return true;
                                            }
                                            return false;
                                    }
                                // from integer types
                                default:
                                    // Reached by every source other than the string and float
                                    // classes, so bit string and time types land here as well as
                                    // integers.
                                    switch (tcTo)
                                    {
                                        case TypeClass.LReal:
                                            // A 64-bit source always needs a helper for a float
                                            // target, with LTime passed as LWord; a 32-bit source
                                            // needs one only when bFPU returns false for that
                                            // float class.
                                            if (Is64Bit(tcFrom))
                                            {
                                                if (tcFrom == TypeClass.LTime)
                                                    tcWithType = TypeClass.LWord;
                                                else
                                                    tcWithType = tcFrom;

                                                stFunctionName = CGConstants.any64_to_real64;
                                                return true;
                                            }
                                            if (!bFPU(TypeClass.LReal))
                                            {
                                                tcWithType = tcFrom;
                                                stFunctionName = CGConstants.any32_to_real64;
                                                return true;
                                            }
                                            return false;

                                        case TypeClass.Real:
                                            if (Is64Bit(tcFrom))
                                            {
                                                if (tcFrom == TypeClass.LTime)
                                                    tcWithType = TypeClass.LWord;
                                                else
                                                    tcWithType = tcFrom;

                                                stFunctionName = CGConstants.any64_to_real32;
                                                return true;
                                            }
                                            if (!bFPU(TypeClass.Real))
                                            {
                                                tcWithType = tcFrom;
                                                stFunctionName = CGConstants.any32_to_real32;
                                                return true;
                                            }
                                            return false;

                                        default:
                                            // Among the remaining non-float pairs, a 64-bit source
                                            // going to TimeOfDay is the only narrowing case given
                                            // a helper, int64_to_any32 with TimeOfDay attached.
                                            if (Is64Bit(tcFrom) && tcTo == TypeClass.TimeOfDay)
                                            {
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.int64_to_any32;
                                                return true;
                                            }
                                            // Widening a 32-bit source to a 64-bit type uses
                                            // any32_to_int64 only when Adapter.IsSigned holds for
                                            // the source; an unsigned source returns false, as do
                                            // all other pairs, such as 64-bit to 64-bit.
                                            if (Is64Bit(tcTo) && !Is64Bit(tcFrom))
                                            {
                                                if (!Adapter.IsSigned(tcFrom))
                                                    return false;
                                                tcWithType = tcFrom;
                                                stFunctionName = CGConstants.any32_to_int64;
                                                return true;
                                            }
                                            return false;
                                    }
                            }
                    }
            }
        }

        // 64 bit integer, bit string and time types
        private static bool Is64Bit(TypeClass tc)
        {
            // LTime counts as 64-bit, so time values take the same 64-bit helpers as the integer
            // and bit string types.
            return tc == TypeClass.LWord
                || tc == TypeClass.LInt
                || tc == TypeClass.ULInt
                || tc == TypeClass.LTime;
        }
        #endregion
    }
    #endregion
}
