// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for part 111: the plain-text table of a parameter.
namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    /// <summary>
    /// The plain-text table a parameter's values are overlaid with; part 111 only passes it on.
    /// </summary>
    public interface IXML_PlainTextViewModel
    {
    }
}
