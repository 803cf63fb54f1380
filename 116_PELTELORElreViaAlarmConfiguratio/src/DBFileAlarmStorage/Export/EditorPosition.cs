/*
 * Identifies the Ok control and the fields of the alarm storage export configuration for the
 * export listener's SetEnabled and ShowError. Values are implicit, starting with Undefined at 0.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
    public enum EditorPosition
    {
        Undefined,
        Ok,
        ExportFile,
        ExportRange,
        TimestampFrom,
        TimestampTo,
        Language,
        RealFormat,
        DateFormat,
        TimeFormat,
        FormattingOptions,
        LocalTime
    }
}
