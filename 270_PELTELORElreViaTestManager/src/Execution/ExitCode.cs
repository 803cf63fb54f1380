/*
 * Enumerates the result codes of a run, one value per failure, from report path and name checks
 * and invalid options through missing tester, script or repository, repository lookup and opening,
 * to report export, progress handling, a missing result and reindexing.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    public enum ExitCode
    {
        /// <summary>
        /// NoError is zero, and the other members are numbered 1 to 18 without gaps.
        /// </summary>
        [ReleasedEnumMember] NoError = 0,
        [ReleasedEnumMember] HtmlReportPathMissing = 1,
        [ReleasedEnumMember] HtmlReportDirNotExist = 2,
        [ReleasedEnumMember] XmlReportPathMissing = 3,
        [ReleasedEnumMember] XmlReportDirNotExist = 4,
        [ReleasedEnumMember] ReportNameEmpty = 5,
        [ReleasedEnumMember] ReportNameInvalid = 6,
        [ReleasedEnumMember] InvalidCmdOption = 7,
        [ReleasedEnumMember] TesterMissing = 8,
        [ReleasedEnumMember] ScriptMissing = 9,
        [ReleasedEnumMember] RepoMissing = 10,
        [ReleasedEnumMember] RepoNameUnknown = 11,
        [ReleasedEnumMember] RepoNameVsLocation = 12,
        [ReleasedEnumMember] RepoOpenFailed = 13,
        [ReleasedEnumMember] XmlReportExportFailed = 14,
        [ReleasedEnumMember] HtmlReportExportFailed = 15,
        [ReleasedEnumMember] ProgressHandlerInvalid = 16,
        [ReleasedEnumMember] NoTestResult = 17,
        [ReleasedEnumMember] ReIndexFailed = 18
    }
}
