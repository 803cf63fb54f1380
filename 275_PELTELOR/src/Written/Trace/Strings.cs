// Written for this build: the texts of the trace plug-in that this part's command and dialogs look up.
namespace PELTELOR.ElreVia.Trace
{
    internal static class Strings
    {
        internal static string MultiChannel => "Multi Channel";
        internal static string TooltipTraceVariable => "The variable or parameter to record (F2: input assistant)";
        internal static string TraceVariablesCategory => "Trace variables";
        internal static string NumericValueExpected => "A numeric value is expected";
        internal static string LowerLimitGTUpperLimit => "The lower limit is greater than the upper limit";
        internal static string Err_NonASCIICharacters => "Only ASCII characters are allowed";
        internal static string UnknownTraceParameter => "Unknown trace parameter";
        internal static string UnknownTraceVariable => "Unknown variable";
        internal static string NoVariable => "No variable given";
        internal static string NotATraceableType => "The variable is not of a type that can be traced";
        internal static string EditAppearance => "Edit Appearance";
        internal static string AppearanceSavedAsDefault => "The appearance is saved as the default for new traces";
        internal static string MaxLessThanMin => "The maximum is less than the minimum";
        internal static string RangeNotPositive => "The range must be greater than 0";
    }
}
