// Written for this build: the page of CreateOfflineBootproject (not shipped with 259): the folder the boot application is written to.
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class CreateOfflineBootproject : EntriesPage
    {
        public CreateOfflineBootproject(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_FILE_NAME, "Folder of the boot application:", EntryKind.Text);
        }
    }
}
