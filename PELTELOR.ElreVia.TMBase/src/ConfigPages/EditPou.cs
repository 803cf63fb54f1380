// Written for this build: the page of ChangePou (not shipped with 259): the POU (or method) and its new implementation.
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class EditPou : EntriesPage
    {
        public EditPou(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_POUNAME, "POU:", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_STCODE, "Implementation (ST):", EntryKind.MultiLine);
        }
    }
}
