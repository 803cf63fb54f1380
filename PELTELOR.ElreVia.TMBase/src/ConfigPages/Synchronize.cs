// Written for this build: the page of Synchronize (not shipped with 259): the barrier's type, name, address, port, timeout and
// whether Set runs in the background; checked with the runner's own rules.
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class Synchronize : EntriesPage
    {
        public Synchronize(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_SYNCTYPE, "Type:", EntryKind.Choice, "Wait", "Set", "Wait");
            AddEntry(BaseTestRunner.CFG_SYNCNAME, "Name:", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_SYNCADR, "Address (Set):", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_SYNCPORT, "Port:", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_SYNCTIMEOUT, "Timeout (ms):", EntryKind.Text);
            AddEntry(BaseTestRunner.CFG_SYNCASYNC, "Set asynchronously", EntryKind.Flag);
        }

        /// <summary>The runner's Validate* rules answer true for an invalid value.</summary>
        protected override bool CheckFields(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            string stType = ValueOf(BaseTestRunner.CFG_SYNCTYPE);
            if (stType != "Set" && stType != "Wait")
                stMessage = "The type must be Set or Wait!";
            else if (BaseTestRunner.ValidateNameValue(ValueOf(BaseTestRunner.CFG_SYNCNAME)))
                stMessage = "Invalid synchronization name!";
            else if (stType == "Set" && BaseTestRunner.ValidateAddressValue(ValueOf(BaseTestRunner.CFG_SYNCADR)))
                stMessage = "Invalid synchronization address!";
            else if (BaseTestRunner.ValidatePortValue(ValueOf(BaseTestRunner.CFG_SYNCPORT)))
                stMessage = "Invalid port number!";
            else if (BaseTestRunner.ValidateTimeoutValue(ValueOf(BaseTestRunner.CFG_SYNCTIMEOUT)))
                stMessage = "Invalid timeout!";
            if (stMessage == null)
                return true;
            failedControl = this;
            return false;
        }
    }
}
