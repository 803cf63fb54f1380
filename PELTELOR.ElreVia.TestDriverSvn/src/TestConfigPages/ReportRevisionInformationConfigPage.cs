// Written for this build: a configuration page of the test driver (part 198) that its test action creates but that was not shipped.
using PELTELOR.ElreVia.TestDriverSvn.TestActions;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestConfigPages
{
    /// <summary>Whether the revision information goes into the report header (and its title), and the output variables of the URL and the version summary.</summary>
    public class ReportRevisionInformationConfigPage : SettingsConfigPage
    {
        public ReportRevisionInformationConfigPage(ITestAction action) : base(action)
        {
            AddBool(ReportRevisionInformation.ADD_INFO_TO_HEADER, "Add the information to the report header", true);
            AddText(ReportRevisionInformation.ADD_INFO_HEADER_TITLE, "Title in the header");
            AddText(ReportRevisionInformation.ADD_INFO_URL_TO_VARIABLE, "Output variable of the URL");
            AddText(ReportRevisionInformation.ADD_INFO_SUMMARY_TO_VARIABLE, "Output variable of the version summary");
        }
    }
}
