// Written for this build: the page of PromptUser (not shipped with 259): the message the tester is asked to confirm.
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class EditPromptMessage : EntriesPage
    {
        public EditPromptMessage(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_PROMPTMESSAGE, "Message:", EntryKind.MultiLine);
        }

        protected override bool CheckFields(out string stMessage, out Control failedControl)
        {
            bool bOk = !string.IsNullOrEmpty(ValueOf(BaseTestRunner.CFG_PROMPTMESSAGE));
            stMessage = bOk ? null : "No message given!";
            failedControl = bOk ? null : FieldOf(BaseTestRunner.CFG_PROMPTMESSAGE);
            return bOk;
        }
    }
}
