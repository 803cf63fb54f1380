// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for part 110: one bit field of a plain-text table.
using System.Collections.Generic;

namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    /// <summary>
    /// The bits of a value that BitMask selects, and the names of the values those bits can have.
    /// </summary>
    public interface IXML_PlainTextDefinitionViewModel
    {
        int BitMask { get; }
        IList<IXML_PlainTextSubDefinitionViewModel> SubDefinitions { get; }
    }
}
