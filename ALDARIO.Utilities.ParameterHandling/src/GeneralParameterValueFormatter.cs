// Missing vendor code (ALDARIO.Utilities.ParameterHandling), written for part 110: scaling between a raw device value and the shown number.
using System;
using ALDARIO.ParameterModel.ViewModel.Enums;

namespace ALDARIO.Utilities.ParameterHandling
{
    /// <summary>
    /// Scales a raw device value to the number the user sees and back. The formulas are as this
    /// build defines them (the vendor's are not in the repository):
    /// Mode1: shown = (raw + offset) * multiplier / divisor;
    /// Mode2: shown = raw * multiplier / divisor + offset.
    /// A float value is not scaled (its raw bits already hold the number).
    /// </summary>
    public static class GeneralParameterValueFormatter
    {
        public static double NormalizeValue(double deviceValue, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor)
        {
            if (isFloatValue)
                return deviceValue;
            if (calculationMode == CalculationModes.Mode2)
                return deviceValue * multiplier / divisor + offset;
            return (deviceValue + offset) * multiplier / divisor;
        }

        /// <summary>
        /// The reverse of NormalizeValue, rounded to the nearest device value (halves away from
        /// zero), or down when roundingAlwaysDown. Dotted byte text is raw, so it is not scaled.
        /// A result above int.MaxValue (an unsigned value) comes back with the same 32 bits.
        /// </summary>
        public static int UnNormalizeValue(double displayValue, bool isByteDecimalDisplay, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor, bool roundingAlwaysDown)
        {
            double deviceValue = displayValue;
            if (!isFloatValue && !isByteDecimalDisplay)
            {
                if (calculationMode == CalculationModes.Mode2)
                    deviceValue = (displayValue - offset) * divisor / multiplier;
                else
                    deviceValue = displayValue * divisor / multiplier - offset;
            }
            deviceValue = roundingAlwaysDown ? Math.Floor(deviceValue) : Math.Round(deviceValue, MidpointRounding.AwayFromZero);
            if (deviceValue < int.MinValue || deviceValue > uint.MaxValue)
                throw new OverflowException(string.Format("{0} does not fit into a device value.", displayValue));
            return unchecked((int)(long)deviceValue);
        }
    }
}
