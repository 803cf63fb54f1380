// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for part 111: how a parameter value is shown.
namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    public enum SpecialDisplayFormat
    {
        /// <summary>
        /// No special format: the value is shown as a scaled integer.
        /// </summary>
        DEFAULT = 0,
        FLOAT = 1,
    }
}
