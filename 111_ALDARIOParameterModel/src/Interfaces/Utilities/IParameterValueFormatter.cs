/*
 * Declares conversions between raw int device values and their display forms: text, normalized
 * doubles and plain-text overlays. Each operation comes as two overloads. One reads its settings
 * from a parameter view model. The other takes those settings (display format, width, hex and
 * decimal places, and scaling by calculation mode, offset, multiplier and divisor) as separate
 * arguments.
 */
using ALDARIO.ParameterModel.ViewModel.Enums;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;

namespace ALDARIO.ParameterModel.Interfaces.Utilities
{
    public interface IParameterValueFormatter
    {
        string DeviceValueToString(int deviceValue, IXML_ParameterBaseViewModel xmlParameter);

        string DeviceValueToString(int deviceValue, SpecialDisplayFormat displayFormat, bool isHexDisplay, bool isSigned, ALDARIOParameterType parameterType, int hexPlaces, int decimalPlaces, bool isDecimalValueSupressed, bool isByteDecimalDisplay, bool isValueWithoutPlainTextNOTDisplayed, string unit, IXML_PlainTextViewModel plainText, CalculationModes calculationMode, int offset, int multiplier, int divisor);

        /// <summary>
        /// Unlike DeviceValueToString, the explicit overload of StringToDeviceValue takes no
        /// isSigned, hexPlaces or decimalPlaces argument.
        /// </summary>
        int StringToDeviceValue(string valueString, IXML_ParameterBaseViewModel xmlParameter);

        int StringToDeviceValue(string valueString, SpecialDisplayFormat displayFormat, bool isHexDisplay, ALDARIOParameterType parameterType, bool isByteDecimalDisplay, string unit, CalculationModes calculationMode, int offset, int multiplier, int divisor);

        double NormalizeValue(int deviceValue, IXML_ParameterBaseViewModel xmlParameter);
        

        /// <summary>
        /// Only this int overload takes isSigned; the double overload below has no such argument.
        /// </summary>
        double NormalizeValue(int deviceValue, bool isSigned, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor);

        double NormalizeValue(double deviceValue, IXML_ParameterBaseViewModel xmlParameter);

        double NormalizeValue(double deviceValue, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor);

        /// <summary>
        /// Converts a display double back to an int device value, the reverse direction of
        /// NormalizeValue.
        /// </summary>
        int UnNormalizeValue(double displayValue, IXML_ParameterBaseViewModel xmlParameter);

        int UnNormalizeValue(double displayValue, bool isByteDecimalDisplay, bool isFloatValue, CalculationModes calculationMode, int offset, int multiplier, int divisor);

        /// <summary>
        /// Returns text and also sets the out flag isNumberOnly for the caller.
        /// </summary>
        string OverlayDeviceValueWithPlainText(int deviceValue, IXML_ParameterBaseViewModel xmlParameter, out bool isNumberOnly);

        string OverlayDeviceValueWithPlainText(int deviceValue, bool isFloatValue, bool isHexDisplay, ALDARIOParameterType parameterType, int hexPlaces, int decimalPlaces, bool isByteDecimalDisplay, bool isValueWithoutPlainTextNOTDisplayed, string unit, IXML_PlainTextViewModel plainText, CalculationModes calculationMode, int offset, int multiplier, int divisor, out bool isNumberOnly);
    }
}
