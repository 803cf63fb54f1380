// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Parameter), written for parts 111, 110, 107 and 091: the view of one device parameter.
using ALDARIO.ParameterModel.ViewModel.Enums;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;

namespace ALDARIO.ParameterModel.ViewModel.Parameter
{
    /// <summary>
    /// Display settings of one parameter. Limits are raw device values; NormalizeValue turns a raw
    /// value into the number the user sees. Offset, Multiplier and Divisor scale a raw value as
    /// CalculationMode says; PlainText is the table of names overlaid on the value (may be null).
    /// </summary>
    public interface IXML_ParameterBaseViewModel
    {
        ALDARIOParameterType ParameterType { get; }
        SpecialDisplayFormat DisplayFormat { get; }
        bool IsSigned { get; }
        bool IsHexDisplay { get; }
        int HexPlaces { get; }
        int DecimalPlaces { get; }
        bool IsDecimalValueSupressed { get; }
        bool IsByteDecimalDisplay { get; }
        bool IsValueWithoutPlainTextNOTDisplayed { get; }
        string Unit { get; }
        IXML_PlainTextViewModel PlainText { get; }
        CalculationModes CalculationMode { get; }
        int Offset { get; }
        int Multiplier { get; }
        int Divisor { get; }
        int LowerLimit { get; }
        int UpperLimit { get; }
        double NormalizeValue(int deviceValue);

        /// <summary>The parameter's identifier text (may be blank).</summary>
        string IDText { get; }
        /// <summary>The parameter's full display name.</summary>
        string FullName { get; }
        /// <summary>The device type the parameter belongs to.</summary>
        IXML_DeviceViewModel Device { get; }

        // Members of the description that part 091 (parameter lists) reads.

        /// <summary>The parameter's address on the device.</summary>
        int Address { get; }

        /// <summary>The name in the current language.</summary>
        string LocalizedName { get; }

        /// <summary>Stands for an address the description does not have.</summary>
        bool IsDummy { get; }

        /// <summary>The (main) parameter this one belongs to (itself for a main parameter).</summary>
        IXML_ParameterViewModel MainParameter { get; }

        int DefaultValue { get; }

        bool IsWriteOnly { get; }

        bool IsWriteAlways { get; }

        bool IsReadOnlyForUpDownload { get; }

        bool IsSetProgrammable { get; }

        /// <summary>VAR, or ARRAY/STRUCT for a parameter with elements (an element itself is VAR).</summary>
        CANopenType CANopenType { get; }

        /// <summary>An operator (not drive) parameter.</summary>
        bool IsOperatorParameter { get; }

        /// <summary>The value's text as the display shows it (formatted by the parameter's settings).</summary>
        string DeviceValueToString(int deviceValue);
    }
}
