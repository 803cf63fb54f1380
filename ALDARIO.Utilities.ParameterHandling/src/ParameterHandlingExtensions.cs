// Missing vendor code (ALDARIO.Utilities.ParameterHandling), written for part 110: the float test as extension methods.
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;

namespace ALDARIO.Utilities.ParameterHandling
{
    /// <summary>Part 111's float test (ALDARIOParameterAlgorithms), called on the parameter or its format.</summary>
    public static class ParameterHandlingExtensions
    {
        public static bool IsFloatParameter(this IXML_ParameterBaseViewModel xmlParameter)
        {
            return ALDARIOParameterAlgorithms.IsFloatParameter(xmlParameter);
        }

        public static bool IsFloatDisplayFormat(this SpecialDisplayFormat displayFormat)
        {
            return ALDARIOParameterAlgorithms.IsFloatDisplayFormat(displayFormat);
        }
    }
}
