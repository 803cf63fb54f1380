/*
 * Names the five results a single parameter list entry conversion can report.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public enum ParameterListEntryConversionAction
    {
        Inserted,
        Skipped,
        Converted,
        Copied,
        Unconvertable
    }
}
