// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for part 111: a language index outside 1 to 8.
using System;

namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    public class InvalidLanguageIndexException : Exception
    {
        public InvalidLanguageIndexException(int languageIndex)
            : base(string.Format("Invalid language index {0}; valid indexes are 1 to 8.", languageIndex))
        {
            LanguageIndex = languageIndex;
        }

        public int LanguageIndex { get; }
    }
}
