// Written for this build: the page of ChangeVariables (not shipped with 259): the GVL, POU or method and its new declaration.
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class EditVariables : EntriesPage
    {
        public EditVariables(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_POUNAME, "Object:", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_STCODE, "Declaration:", EntryKind.MultiLine);
        }
    }
}
