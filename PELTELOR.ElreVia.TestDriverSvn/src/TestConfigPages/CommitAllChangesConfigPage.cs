// Written for this build: a configuration page of the test driver (part 198) that its test action creates but that was not shipped.
using PELTELOR.ElreVia.TestDriverSvn.TestActions;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestConfigPages
{
    /// <summary>The commit message and the commit options.</summary>
    public class CommitAllChangesConfigPage : SettingsConfigPage
    {
        public CommitAllChangesConfigPage(ITestAction action) : base(action)
        {
            AddText(CommitAllChanges.COMMIT_MESSAGE, "Commit message");
            AddBool(CommitAllChanges.COMMIT_KEEP_CHANGELISTS, "Keep changelists", false);
            AddBool(CommitAllChanges.COMMIT_KEEP_LOCKS, "Keep locks", false);
            AddBool(CommitAllChanges.COMMIT_UPDATE_AFTER, "Update after the commit", false);
        }
    }
}
