// Written for this build: a configuration page of the test driver (part 198) that its test action creates but that was not shipped.
using PELTELOR.ElreVia.TestDriverSvn.TestActions;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestConfigPages
{
    /// <summary>How the action reacts to (no) incoming changes, and the output variable of the answer.</summary>
    public class CheckForUpdatesConfigPage : SettingsConfigPage
    {
        public CheckForUpdatesConfigPage(ITestAction action) : base(action)
        {
            AddChoice(CheckForUpdates.CHECK_UPDATES_MODE, "When (no) incoming changes are found", typeof(CheckForUpdates.CheckMode));
            AddText(CheckForUpdates.CHECK_UPDATES_OUTPUT_VAR, "Output variable");
        }
    }
}
