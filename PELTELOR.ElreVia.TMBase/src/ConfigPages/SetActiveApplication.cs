// Written for this build: the page of SetActiveApplication (not shipped with 259): the application's full name in the project.
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class SetActiveApplication : EntriesPage
    {
        public SetActiveApplication(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_FULL_APP_NAME, "Application (e.g. Device.Plc Logic.Application):", EntryKind.Text);
        }
    }
}
