/*
 * Validates axis type and limit entries for a SoftMotion axis so that both position limits must be
 * whole numbers inside the 32-bit integer range. Parsing narrows accepted input to Int32 values.
 * The out-of-range hooks return message text that depends on whether synchronized position limits
 * are active and, if so, on the invert-direction flag of the transmission configuration handed to
 * the base class.
 */
using System;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary> DIAViewModel for AxisTypeAndLimitsUserControl in SoftMotion. </summary>
    internal class DMLAxisTypeLimitsVM : AxisTypeLimitsVM
    {
        public DMLAxisTypeLimitsVM(IAxisTypeLimitsConfig iAxisTypeLimitsConfig, ITransMechConfig transMechConfig) :
            base(iAxisTypeLimitsConfig, transMechConfig)
        {
        }

        /// <summary>
        /// Returns message text rather than doing a check. With synchronized limits active, the
        /// negative-side field gets the max-limit range text when direction is inverted and the
        /// min-limit range text otherwise. Without synchronized limits it gets the integer scope
        /// text.
        /// </summary>
        protected override string IsPosLimitValueFromNegativeOutOfRange(double posLimitValue)
        {
            if (IsSyncPositionLimitActivated())
            {
                // The transmission config must also implement IInvertDirectionConfig here, or the
                // cast throws InvalidCastException.
                return ((IInvertDirectionConfig)_transMechConfig).InvertDirection
                    ? Resources.MAX_POSITION_LIMIT_VALID_RANGE
                    : Resources.MIN_POSITION_LIMIT_VALID_RANGE;
            }

            return Resources.INT_VALUE_SCOPE;
        }

        /// <summary>
        /// Mirrors the negative-side method, so inverting the direction swaps which range text each
        /// field shows.
        /// </summary>
        protected override string IsPosLimitValueFromPositiveOutOfRange(double posLimitValue)
        {
            if (IsSyncPositionLimitActivated())
            {
                return ((IInvertDirectionConfig)_transMechConfig).InvertDirection
                    ? Resources.MIN_POSITION_LIMIT_VALID_RANGE
                    : Resources.MAX_POSITION_LIMIT_VALID_RANGE;
            }

            return Resources.INT_VALUE_SCOPE;
        }

        protected override bool CanTryParse(string value, out double parseVal)
        {
            if (!double.TryParse(value, out parseVal))
            {
                return false;
            }

            // Input beyond the Int32 bounds fails: 2147483648 is rejected, while 2147483647
            // passes.
            if ((parseVal - Int32.MaxValue) > 0 || (parseVal - Int32.MinValue) < 0)
            {
                return false;
            }

            // The cast truncates toward zero, so 12.9 becomes 12 and -3.7 becomes -3.
            parseVal = (Int32) parseVal;
            return true;
        }


        protected override string IsEqualMinAndMaxPositionLimit(double posLimitValueFromNegative, double posLimitValueFromPositive)
        {
            // Equal limits fail as well: 5 and 5 give CompareTo 0 and produce an error text. An
            // empty string means the pair is valid.
            if (posLimitValueFromPositive.CompareTo(posLimitValueFromNegative) <= 0)
            {
                if (IsSyncPositionLimitActivated())
                {
                    return ControlLib.Resources.MIN_POSITION_MUST_BE_LESS_THAN_MAX_POSITION;
                }

                return ControlLib.Resources.NEGATIVE_MUST_BE_LESS_THAN_POSITIVE;
            }

            return string.Empty;
        }

        public override string NegativeTooltipScope => Resources.INT_VALUE_SCOPE;
        public override string PositiveTooltipScope => Resources.INT_VALUE_SCOPE;
    }
}
