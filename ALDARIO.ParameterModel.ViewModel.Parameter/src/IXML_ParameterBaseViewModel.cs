// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Parameter), written for part 111: the view of one device parameter.
using ALDARIO.ParameterModel.ViewModel.PlainTexts;

namespace ALDARIO.ParameterModel.ViewModel.Parameter
{
    /// <summary>
    /// Display settings of one parameter. Limits are raw device values; NormalizeValue turns a raw
    /// value into the number the user sees.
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
        int LowerLimit { get; }
        int UpperLimit { get; }
        double NormalizeValue(int deviceValue);
    }
}
