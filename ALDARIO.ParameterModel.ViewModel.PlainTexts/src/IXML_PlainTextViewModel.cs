// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for parts 111 and 110: the plain-text table of a parameter.
using System.Collections.Generic;

namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    /// <summary>
    /// The plain-text table a parameter's values are overlaid with: one definition per bit field.
    /// </summary>
    public interface IXML_PlainTextViewModel
    {
        IList<IXML_PlainTextDefinitionViewModel> PlainTextDefinitions { get; }
    }
}
