// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for parts 110 and 107: one bit field of a plain-text table.
using System.Collections.Generic;

namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    /// <summary>
    /// The bits of a value that BitMask selects, and the names of the values those bits can have.
    /// </summary>
    public interface IXML_PlainTextDefinitionViewModel
    {
        int BitMask { get; }
        /// <summary>The name of the bit field in the language of the options.</summary>
        string LocalizedName { get; }
        IList<IXML_PlainTextSubDefinitionViewModel> SubDefinitions { get; }
    }
}
