// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Enums), written for part 111: how offset, multiplier and divisor apply.
namespace ALDARIO.ParameterModel.ViewModel.Enums
{
    /// <summary>
    /// The two modes of the normflags calculation field (ALDARIOParameterConstants.normflagsCalculationMode*).
    /// </summary>
    public enum CalculationModes
    {
        Mode1 = 0,
        Mode2 = 1,
    }
}
