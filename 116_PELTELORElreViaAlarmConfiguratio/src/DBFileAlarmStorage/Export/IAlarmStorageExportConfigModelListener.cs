/*
 * Callbacks through which the export configuration model drives its view. They enable fields and
 * show errors by EditorPosition, and show each setting: file, time range, sort order, separator,
 * language and formats.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
    internal interface IAlarmStorageExportConfigModelListener
    {
        void SetEnabled(EditorPosition position, bool bEnable);

        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        void ShowExportFile(string stExportFile);
        /// <summary>
        /// Takes the overall bounds and then the chosen from and to timestamps, all as long values.
        /// </summary>
        void ShowMinMaxTimestampRange(long lMinTimestamp, long lMaxTimestamp, long lFromTimestamp, long lToTimestamp);
        void ShowExportAll(bool bExportAll);
        void ShowSortAscending(bool bSortAscending);

        void ShowSeparator(string stSeparator);

        void ShowLanguages(string[] stLanguages);
        void ShowLanguage(string stLanguage);
        void ShowFormattedOutput(bool bFormattedOutput);
        void ShowRealFormat(string stRealFormat);
        void ShowDateFormat(string stDateFormat);
        void ShowTimeFormat(string stTimeFormat);
        void ShowLocalTime(bool bLocalTime);
    }
}
