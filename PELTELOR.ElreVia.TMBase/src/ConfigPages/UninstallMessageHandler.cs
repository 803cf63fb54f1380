// Written for this build: the page of UninstallAndCheckMessageHandler (not shipped with 259): the handler's identifier and how long to wait for its messages.
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class UninstallMessageHandler : EntriesPage
    {
        public UninstallMessageHandler(ITestAction action) : base(action)
        {
            AddEntry(UninstallMessageHandlerModel.CFG_IDENTIFIER, "Identifier:", EntryKind.Text);
            AddEntry(UninstallMessageHandlerModel.CFG_TIMEOUT, "Timeout (ms):", EntryKind.Text, "10000");
        }

        protected override bool CheckFields(out string stMessage, out Control failedControl)
        {
            bool bOk = int.TryParse(ValueOf(UninstallMessageHandlerModel.CFG_TIMEOUT), out int nTimeout) && nTimeout >= 0;
            stMessage = bOk ? null : "The timeout must be a number of milliseconds!";
            failedControl = bOk ? null : FieldOf(UninstallMessageHandlerModel.CFG_TIMEOUT);
            return bOk;
        }
    }
}
