// Missing vendor code (PelreLin.FenlaRex.ControlLib.Utility), written for this project: the scaling arithmetic
// that the gear-ratio and axis view models call. It uses this part's MovementDistanceUnit, so it is compiled
// with the part (a separate assembly would reference the part and be referenced by it).
using System;
using System.Numerics;

namespace PelreLin.FenlaRex.ControlLib.Utility
{
    /// <summary>
    /// Scaling arithmetic of an axis: whole-number checks, the reduced technical-unit ratio, and the command
    /// pulses per unit or per motor rotation under an electronic gear ratio (numerator / denominator).
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// True when the value is finite and has no fractional part.
        /// </summary>
        public static bool IsInteger(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && Math.Floor(value) == value;
        }

        /// <summary>
        /// Reduces the technical-unit ratio by its greatest common divisor. Returns an empty string when the
        /// reduced numerator and denominator are nonzero and fit in a 32-bit value, otherwise the error text.
        /// </summary>
        public static string CheckPureScaleFactor(long techUnitsNum, ulong techUnitsDenom, out long pureNum, out long pureDenom)
        {
            pureNum = 0;
            pureDenom = 0;
            if (techUnitsNum == 0 || techUnitsDenom == 0)
                return Resources.ERROR_MSG_VALUE_COULD_NOT_BE_ZERO;

            BigInteger num = techUnitsNum;
            BigInteger denom = techUnitsDenom;
            BigInteger gcd = BigInteger.GreatestCommonDivisor(num, denom);
            num /= gcd;
            denom /= gcd;
            if (BigInteger.Abs(num) > int.MaxValue || denom > int.MaxValue)
                return Resources.POSION_PERIOD_TOO_MANY_DIGITS;

            pureNum = (long)num;
            pureDenom = (long)denom;
            return string.Empty;
        }

        /// <summary>
        /// Command pulses for one unit of linear movement: the encoder pulses in one unit (the encoder's
        /// movement per pulse is in nm) times denominator / numerator. False when an input is zero or the
        /// result is not a positive whole number.
        /// </summary>
        public static bool TryCalculatePulsePerUnit(int linearEncoderMpp, MovementDistanceUnit movementUnit, uint denominator, uint numerator, out UInt64 result)
        {
            result = 0;
            if (linearEncoderMpp <= 0)
                return false;
            BigInteger unitInNm;
            switch (movementUnit)
            {
                case MovementDistanceUnit.mm: unitInNm = 1000000; break;
                case MovementDistanceUnit.um: unitInNm = 1000; break;
                case MovementDistanceUnit.nm: unitInNm = 1; break;
                default: return false;
            }
            return TryDivide(unitInNm * denominator, (BigInteger)linearEncoderMpp * numerator, out result);
        }

        /// <summary>
        /// Command pulses for one motor rotation: the encoder resolution times denominator / numerator.
        /// False when an input is zero or the result is not a positive whole number.
        /// </summary>
        public static bool TryCalculatePulsesRotation(int maxResolution, uint denominator, uint numerator, out UInt64 result)
        {
            result = 0;
            if (maxResolution <= 0)
                return false;
            return TryDivide((BigInteger)maxResolution * denominator, numerator, out result);
        }

        private static bool TryDivide(BigInteger dividend, BigInteger divisor, out UInt64 result)
        {
            result = 0;
            if (divisor.IsZero || dividend.IsZero)
                return false;
            BigInteger remainder;
            BigInteger quotient = BigInteger.DivRem(dividend, divisor, out remainder);
            if (!remainder.IsZero || quotient > ulong.MaxValue)
                return false;
            result = (UInt64)quotient;
            return true;
        }
    }
}
