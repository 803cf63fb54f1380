// Missing vendor code (PelreLin.FenlaRex.ControlLib.Utility), written for this project: the scaling arithmetic
// that the gear-ratio and axis view models call. It uses this part's MovementDistanceUnit, so it is compiled
// with the part (a separate assembly would reference the part and be referenced by it). Also the device id
// matching that 044 calls (compatible ids of EtherCAT devices, matching under a compatible-version rule).
using System;
using System.Globalization;
using System.Numerics;
using PelreLin.FenlaRex.CommonUtilities;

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

        /// <summary>Start and length of the revision within an EtherCAT device id (vendor and product code before it).</summary>
        private const int ECAT_REVISION_START = 12;
        private const int ECAT_REVISION_LENGTH = 8;

        /// <summary>
        /// The compatible id of a device id: for an EtherCAT id (vendor and product code, an 8-digit hexadecimal
        /// revision, an optional suffix) the id without its revision, so that every revision of one device has
        /// the same compatible id. Another id has none (false), unless <paramref name="bAnyId"/> is set: then it
        /// is its own compatible id. The version does not take part (revisions are in the id).
        /// </summary>
        /// <summary>
        /// Whether two device ids name the same device, ignoring case and, for EtherCAT ids, the revision part (065's
        /// user-unit table and validator configuration match drives with it).
        /// </summary>
        public static bool IsCompatibleId(string id, string otherId)
        {
            if (id == null || otherId == null)
                return false;
            if (string.Equals(id, otherId, StringComparison.OrdinalIgnoreCase))
                return true;
            return GetCompatibleId(id, null, false, out string compatible) && GetCompatibleId(otherId, null, false, out string otherCompatible)
                && string.Equals(compatible, otherCompatible, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A unit as the axis pages show it: in brackets ("rpm" gives "[ rpm ]"); an empty unit stays empty and a unit
        /// already in brackets is kept (065's homing pages use it).
        /// </summary>
        public static string FormatUnit(this string unit)
        {
            if (string.IsNullOrWhiteSpace(unit))
                return string.Empty;
            string trimmed = unit.Trim();
            return trimmed.StartsWith("[", StringComparison.Ordinal) ? trimmed : "[ " + trimmed + " ]";
        }

        public static bool GetCompatibleId(string id, string version, bool bAnyId, out string compatibleId)
        {
            compatibleId = null;
            if (string.IsNullOrEmpty(id))
                return false;
            if (id.Length >= ECAT_REVISION_START + ECAT_REVISION_LENGTH)
            {
                string revision = id.Substring(ECAT_REVISION_START, ECAT_REVISION_LENGTH);
                if (uint.TryParse(revision, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _))
                {
                    compatibleId = id.Substring(0, ECAT_REVISION_START) + id.Substring(ECAT_REVISION_START + ECAT_REVISION_LENGTH);
                    return true;
                }
            }
            if (!bAnyId)
                return false;
            compatibleId = id;
            return true;
        }

        /// <summary>
        /// Whether a device (type, id, version) is the one described by (devType, devId) and its version lies in
        /// the compatible version (e.g. "1.0~2.0", "1.*"; none given: any version). Ids compare ignoring case.
        /// </summary>
        public static bool IsMatchWithCompatibleVersion(int type, string id, string version, int devType, string devId, string compatibleVersion)
        {
            if (type != devType || !string.Equals(id, devId, StringComparison.OrdinalIgnoreCase))
                return false;
            return string.IsNullOrEmpty(compatibleVersion) || new CompatibleVersionFilter(compatibleVersion).Match(version);
        }

        /// <summary>The same for a module of a device: the module ids must be equal too (none on both sides counts as equal).</summary>
        public static bool IsMatchWithCompatibleVersion(int type, string id, string moduleId, string version, int devType, string devId, string devModuleId, string compatibleVersion)
        {
            if (!string.Equals(moduleId ?? string.Empty, devModuleId ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                return false;
            return IsMatchWithCompatibleVersion(type, id, version, devType, devId, compatibleVersion);
        }

        /// <summary>Decimal places of the scaling units that take part in the ratio (the editors show three).</summary>
        private const int SCALING_UNITS_DECIMALS = 3;

        /// <summary>
        /// The technical units per output turn that the ratio is built from (056's axis models call it before
        /// CreateRatioTechUnitsDriveByFloat): the entered units rounded to the decimals the editors show. The
        /// mechanism does not change the units in this build (the units are per output turn for every mechanism).
        /// </summary>
        public static double CalculateFloatingScallingUnits(MechanismType mechanismType, double scalingUnits)
        {
            return Math.Round(scalingUnits, SCALING_UNITS_DECIMALS, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The ratio of increments to technical units of an axis: numerator = increments per motor turn times the
        /// motor turns (motorTurns1 * motorTurns2), denominator = the output turns (gearOutput1 * gearOutput2) times
        /// the technical units per output turn (a fraction with up to three decimals, made whole), reduced by their
        /// greatest common divisor; the numerator is negative when the direction is inverted. False (and 0/0) when
        /// an input is not positive or the reduced ratio does not fit the parameters (numerator 32-bit signed,
        /// denominator 32-bit unsigned).
        /// </summary>
        public static bool CreateRatioTechUnitsDriveByFloat(long scalingIncs, long motorTurns1, long motorTurns2, long gearOutput1, long gearOutput2,
            double scalingUnits, bool invertDirection, out long ratioTechUnitsNum, out long ratioTechUnitsDenom)
        {
            ratioTechUnitsNum = 0;
            ratioTechUnitsDenom = 0;
            if (scalingIncs <= 0 || motorTurns1 <= 0 || motorTurns2 <= 0 || gearOutput1 <= 0 || gearOutput2 <= 0
                || double.IsNaN(scalingUnits) || double.IsInfinity(scalingUnits) || scalingUnits <= 0.0)
                return false;

            BigInteger unitScale = BigInteger.Pow(10, SCALING_UNITS_DECIMALS);
            BigInteger units = new BigInteger(Math.Round(scalingUnits * (double)unitScale, MidpointRounding.AwayFromZero));
            if (units.IsZero)
                return false;

            BigInteger num = (BigInteger)scalingIncs * motorTurns1 * motorTurns2 * unitScale;
            BigInteger denom = (BigInteger)gearOutput1 * gearOutput2 * units;
            BigInteger gcd = BigInteger.GreatestCommonDivisor(num, denom);
            num /= gcd;
            denom /= gcd;
            if (num > int.MaxValue || denom > uint.MaxValue)
                return false;

            ratioTechUnitsNum = invertDirection ? -(long)num : (long)num;
            ratioTechUnitsDenom = (long)denom;
            return true;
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
