// Written for this build: a configuration page of the test driver (part 198) that its test action creates but that was not shipped.
using PELTELOR.ElreVia.TestDriverSvn.TestActions;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestConfigPages
{
    /// <summary>The repository URL (the integration's URL field, which accepts test manager expressions) and the revision to switch to.</summary>
    public class SwitchConfigPage : SettingsConfigPage
    {
        public SwitchConfigPage(ITestAction action) : base(action)
        {
            var url = Common.CreateRepositoryUrlControl();
            AddRow("Repository URL", url.Control);
            AddReload(() => url.RawUrlText = DataAccess.ReadString(Switch.REPOSITORY_URL, ""),
                () => DataAccess.UpdateString(Switch.REPOSITORY_URL, url.RawUrlText ?? ""));
            AddText(Switch.REVISION, "Revision");
        }
    }
}
