// Written for this build: a configuration page of the test driver (part 198) that its test action creates but that was not shipped.
using PELTELOR.ElreVia.TestDriverSvn.TestActions;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestConfigPages
{
    /// <summary>The assertions on the working copy and how its modifications are listed in the report.</summary>
    public class CheckForLocalChangesConfigPage : SettingsConfigPage
    {
        public CheckForLocalChangesConfigPage(ITestAction action) : base(action)
        {
            AddBool(CheckForLocalChanges.CHECK_NO_MODIFICATIONS, "Assert that no objects are modified", false);
            AddBool(CheckForLocalChanges.CHECK_SINGLE_REVISION, "Assert that the working copy is of a single revision", false);
            AddBool(CheckForLocalChanges.CHECK_CLEAN_STATE, "Assert that the working copy is clean (complete, not switched)", false);
            AddChoice(CheckForLocalChanges.CHECK_LIST_MODIFICATIONS, "List the modifications as", typeof(CheckForLocalChanges.ListModifications));
        }
    }
}
