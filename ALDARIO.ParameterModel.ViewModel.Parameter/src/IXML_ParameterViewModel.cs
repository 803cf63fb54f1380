// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Parameter), written for part 091: the view of one (main) parameter of a device description.
using System.Collections.Generic;

namespace ALDARIO.ParameterModel.ViewModel.Parameter
{
    /// <summary>An element of an ARRAY or STRUCT parameter (its MainParameter is the parameter).</summary>
    public interface IXML_SubParameterViewModel : IXML_ParameterBaseViewModel
    {
        /// <summary>The element's sub index.</summary>
        byte SubIndex { get; }
    }

    /// <summary>A parameter of a device description (its sub parameters are the elements of an ARRAY or STRUCT).</summary>
    public interface IXML_ParameterViewModel : IXML_ParameterBaseViewModel
    {
        /// <summary>Number of elements of an ARRAY or STRUCT (0 for VAR).</summary>
        int ArrayLengthOrStructSize { get; }

        /// <summary>The elements (index 0 is sub index 0, the entry count).</summary>
        IList<IXML_SubParameterViewModel> SubParameters { get; }

        bool SubIndex0Writeable { get; }

        bool IsWriteable { get; }

        bool IsExcludedFromCompleteList { get; }

        bool IsIndirectAddressedParameter { get; }
    }
}

namespace ALDARIO.ParameterModel
{
    /// <summary>How a parameter is laid out in CANopen terms: one value, or sub parameters (elements).</summary>
    public enum CANopenType
    {
        VAR = 0,
        ARRAY = 1,
        STRUCT = 2,
        // The spelling of part 091's list editor: a plain variable, addressed at sub index 0 only.
        SubIndex0 = VAR,
        // The spelling of part 091's parameter search: a parameter made of sub-parameters (a record).
        Composite = STRUCT,
    }
}
